namespace UI.Windows.Match3.Wnd.ArenasInfo
{
    using NorleTia.WinSystem;
    using Model;
    using Model.Profile;

    /// <summary> Информация для окна </summary>
    public class ArenasWindowInfo : BaseWindowInfo
    {
        /// <summary> Каталог </summary>
        private readonly ICatalog _catalog;

        /// <summary> Арены </summary>
        private readonly IArena[] _arenas;

        /// <summary> Профайл игрока </summary>
        private readonly IUserProfile _profile;

        /// <summary> Конструктор </summary>
        public ArenasWindowInfo(ICatalog catalog, IUserProfile profile)
        {
            _catalog = catalog;
            // Arenas are read from the catalog once, here. The property returns this same array.
            _arenas = _catalog.arenas;
            _profile = profile;
        }

        /// <summary> Арены </summary>
        public IArena[] arenas
        {
            get
            {
                return _arenas;
            }
        }

        /// <summary> Каталог </summary>
        public ICatalog catalog
        {
            get
            {
                return _catalog;
            }
        }

        /// <summary> Профайл игрока </summary>
        public IUserProfile userProfile
        {
            get
            {
                return _profile;
            }
        }

        /// <summary>
        /// Тип окна.
        /// </summary>
        public override WindowType windowType
        {
            get
            {
                // Same EWindowType value that ArenasWindow.WindowType returns.
                return (M3WindowType)EWindowType.ArenasInfo;
            }
        }

        /// <summary>
        /// Ставит приоритет для окна.
        /// </summary>
        public override bool isUrgent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Свойство определяет возможно ли открыть одновременно сразу несколько окон этого типа
        /// </summary>
        protected override bool isSingle
        {
            get
            {
                // True, so only one window of this type can be open at a time.
                return true;
            }
        }
    }
}
