/*
 * Holds optional unit options; veteranoRemain is null unless the payload supplies a non-negative
 * "veteranRemain".
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.BattleEventArgs
{
    public class UnitOptions : IUnitOptions
    {
        public UnitOptions([NotNull] IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            veteranoRemain = null;
            // -1 is the default for an absent field. Any negative value leaves null, so
            // veteranRemain 3 gives 3, while missing or -2 gives null.
            int remain = obj.GetInt("veteranRemain", -1);
            if (remain >= 0)
                veteranoRemain = remain;
        }

        /// <summary>
        /// The parameterless constructor leaves veteranoRemain null.
        /// </summary>
        public UnitOptions()
        {
        }

        public int? veteranoRemain { get; private set; }
    }
}
