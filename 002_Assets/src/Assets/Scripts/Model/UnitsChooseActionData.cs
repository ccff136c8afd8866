/*
 * Pairs the required array of unit choices with an optional hero ability choice; a null array
 * throws ArgumentNullException, while a null hero choice is allowed.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model
{
    public class UnitsChooseActionData
    {
        public UnitsChooseActionData ([NotNull] UnitChooseInfo[] unitChooseInfos, [CanBeNull] UnitChooseInfo heroAbilityChooseInfo = null)
        {
            if (unitChooseInfos == null)
            {
                throw new ArgumentNullException ("unitChooseInfos");
            }

            // The array is stored as given, not copied, so changes the caller makes later show
            // here.
            this.unitChooseInfos = unitChooseInfos;
            this.heroAbilityChooseInfo = heroAbilityChooseInfo;
        }

        [NotNull]
        public UnitChooseInfo[] unitChooseInfos { get; private set; }

        [CanBeNull]
        public UnitChooseInfo heroAbilityChooseInfo { get; private set; }
    }
}
