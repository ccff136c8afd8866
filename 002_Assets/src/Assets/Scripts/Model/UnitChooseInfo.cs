/*
 * Parses one choosable unit or spell entry from a JSON object, resolving its catalog unit and
 * keeping the raw object so UnitChooseInfoExtension can read further keys later. Construction goes
 * only through Parse, which throws ArgumentNullException when either argument is null.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model
{
    public sealed class UnitChooseInfo
    {
        /// <summary>
        /// Shared zero-length array used when the object has no "cells" array.
        /// </summary>
        private static readonly M3.Point[] EmptyPointsArray = new M3.Point[0];

        private UnitChooseInfo ([NotNull] ICatalog catalog, [NotNull] IObject obj)
        {
            if (catalog == null)
            {
                throw new ArgumentNullException ("catalog");
            }

            if (obj == null)
            {
                throw new ArgumentNullException ("obj");
            }

            var idDictionary = obj.GetInt ("idDictionary");
            this.unit = catalog.GetUnitById (idDictionary);

            this.canBeApplied = obj.GetEnum<UnitApplyInfos> ("canBeApplied");

            // When canBeApplied reads as Unknown, a true "canChoose" maps to Yes, while false
            // leaves it Unknown.
            if (this.canBeApplied == UnitApplyInfos.Unknown)
            {
                var canChoose = obj.GetBoolean ("canChoose");
                if (canChoose)
                {
                    this.canBeApplied = UnitApplyInfos.Yes;
                }
            }

            var allowedCellsArray = obj.GetArray ("cells");
            this.allowedCells = allowedCellsArray == null ? EmptyPointsArray : (allowedCellsArray.ParsePoints ());
            this.id = obj.GetInt ("id");
            this.type = obj.GetEnum<UnitType> ("type");
            this.sourceObject = obj;

            this.canBeApplied = this.canBeApplied;
            this.allowedCells = this.allowedCells;
            this.unitParameters = new Impl.BattleEventArgs.UnitParameters (obj, catalog);
        }

        [NotNull]
        public M3.Point[] allowedCells { get; set; }

        [NotNull]
        public IUnitInfo unit { get; private set; }

        public int id { get; private set; }

        [NotNull]
        public IObject sourceObject { get; private set; }

        public UnitType type { get; private set; }

        /// <summary>
        /// Writable, like allowedCells, so callers can change availability after parsing.
        /// </summary>
        public UnitApplyInfos canBeApplied { get; set; }

        [NotNull]
        public Impl.BattleEventArgs.UnitParameters unitParameters { get; private set; }

        [NotNull]
        public static UnitChooseInfo Parse([NotNull] ICatalog catalog, [NotNull] IObject obj)
        {
            return new UnitChooseInfo(catalog, obj);
        }
    }
}
