using System.Collections.Generic;
using NorleTia.WinSystem;

namespace UI.Windows.Match3
{
    public class M3WindowType : WindowType
    {
        private static Dictionary<EWindowType, M3WindowType> _cachedTypes;

        public EWindowType type { get; private set; }

        private M3WindowType(EWindowType eType) : base(eType.ToString(), (int)eType)
        {
            type = eType;
        }

        /// <summary>
        /// Conversions are cached per enum value, so converting the same EWindowType repeatedly
        /// always returns the same object. The dictionary is created lazily on first use.
        /// </summary>
        public static implicit operator M3WindowType(EWindowType eType)
        {
            if (_cachedTypes == null)
            {
                _cachedTypes = new Dictionary<EWindowType, M3WindowType>();
            }

            M3WindowType m3WindowType;
            if (_cachedTypes.TryGetValue(eType, out m3WindowType))
            {
                return m3WindowType;
            }

            m3WindowType = new M3WindowType(eType);
            _cachedTypes.Add(eType, m3WindowType);
            return m3WindowType;
        }

        public static implicit operator EWindowType(M3WindowType m3WindowType)
        {
            return m3WindowType.type;
        }

        /// <summary>
        /// The enum is converted to its cached instance before being compared with the given window
        /// type.
        /// </summary>
        public static bool IsSameType(EWindowType eType, WindowType winType)
        {
            return (M3WindowType)eType == winType;
        }

        /// <summary>
        /// The window type's priority number is cast straight back to an EWindowType value.
        /// </summary>
        public static EWindowType Convert(WindowType wt)
        {
            return (EWindowType)wt.priority;
        }
    }
}
