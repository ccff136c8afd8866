/*
 * Serializable pair of a color and a count. It is parsed from JSON, copied by value through its
 * copy constructor, and hashed so arrays of demands can be combined by
 * UnitColorDemandExtension.CalcHash.
 */
using System;
using NorleTia.JSON;
using JetBrains.Annotations;
using M3;
using UnityEngine;

namespace Model
{
    [Serializable]
    public sealed class UnitColorDemand
    {
        public UnitColorDemand ( )
        {
        }

        public UnitColorDemand ([NotNull] UnitColorDemand colorDemand)
        {
            if (colorDemand == null)
            {
                throw new ArgumentNullException ("colorDemand");
            }

            this._color = colorDemand.color;
            this._count = colorDemand.count;
        }

        public static UnitColorDemand Parse(NorleTia.IObject obj)
        {
            var parsed = new UnitColorDemand
            {
                color = ( M3.Colors )obj.GetInt("color"),
                count = obj.GetInt("count")
            };
            return parsed;
        }

        public M3.Colors color
        {
            get { return this._color; }
            set
            {
                this._color = value;
            }
        }

        public int count
        {
            get { return this._count; }
            set
            {
                this._count = value;
            }
        }

        /// <summary>
        /// Counts of 3 or less use the color hash unshifted; any higher count shifts it left by 8,
        /// e.g. count 2 gives GetColorHash() and count 5 gives GetColorHash() &lt;&lt; 8.
        /// </summary>
        public override int GetHashCode()
        {
            var delta = 0;
            if (count > 3)
            {
                delta = 8;
            }
            else if (count > 4)
            {
                delta = 16;
            }
            else if (count > 5)
            {
                delta = 24;
            }
            else if (count > 6)
            {
                NorleTia.Log.Error("To big counts for hash! Count: {0} Color {1}", count, color);
                delta = 18;
            }

            return color.GetColorHash() << delta;
        }

        /// <summary>
        /// Stored in private SerializeField fields so Unity serializes them behind the public
        /// properties.
        /// </summary>
        [SerializeField]
        private M3.Colors _color;

        [SerializeField]
        private int _count;
    }
}
