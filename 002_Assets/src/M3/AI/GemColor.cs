/*
 * Enum-like set of six gem colors, each with a display character and a single-bit Gem value of 1
 * << ordinal: BLUE is 1, GREEN 2, WHITE 4, RED 8, PINK 16 and YELLOW 32. Static helpers mask an
 * int down to its color bits, map a single color bit back to its GemColor and test that exactly
 * one color bit is set. Board relies on these bit values for cell storage and match comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace M3.AI
{
    public sealed class GemColor
    {
        public static readonly GemColor BLUE       = new GemColor("BLUE", InnerEnum.BLUE, 'b');

        public static readonly GemColor GREEN      = new GemColor("GREEN", InnerEnum.GREEN, 'g');

        public static readonly GemColor WHITE      = new GemColor("WHITE", InnerEnum.WHITE, 'w');

        public static readonly GemColor RED        = new GemColor("RED", InnerEnum.RED, 'r');

        public static readonly GemColor PINK       = new GemColor("PINK", InnerEnum.PINK, 'p');

        public static readonly GemColor YELLOW     = new GemColor("YELLOW", InnerEnum.YELLOW, 'y');

        private static readonly GemColor[] valueList = new GemColor[] {
            BLUE,
            GREEN,
            WHITE,
            RED,
            PINK,
            YELLOW
        };

        public enum InnerEnum
        {
            BLUE,
            GREEN,
            WHITE,
            RED,
            PINK,
            YELLOW
        }

        public readonly InnerEnum innerEnumValue;

        private readonly char character;
        public readonly int Gem;
        private readonly string nameValue;


        private GemColor(string name, InnerEnum innerEnum, char character)
        {
            this.character = character;

            nameValue = name;
            innerEnumValue = innerEnum;
            // The bit position follows the InnerEnum order, which matches the order of valueList,
            // so colorOf can index valueList by bit position.
            Gem = 1 << ordinal();
        }

        public char Character => character;

        public static int maskAllColors(int gem)
        {
            return gem & MASK_ALL_COLORS;
        }

        /// <summary>
        /// Expects exactly one color bit and counts right shifts until it reaches 1: 8 takes three
        /// shifts, giving index 3, RED. Any protected bit is masked off first.
        /// </summary>
        public static GemColor colorOf(int gem)
        {
            int colorMask = (gem & MASK_ALL_COLORS);
            int colorIndex = 0;
            while (colorMask != 1)
            {
                colorMask >>= 1;
                colorIndex++;
            }
            return GemColor.values()[colorIndex];
        }

        public static IList<GemColor> values()
        {
            return GemColor.valueList;
        }

        /// <summary>
        /// Matches the exact name string, such as "RED", and throws ArgumentException for any other
        /// value.
        /// </summary>
        public static GemColor valueOf(string name)
        {
            foreach (GemColor enumInstance in valueList.Where(enumInstance => enumInstance.nameValue == name))
            {
                return enumInstance;
            }
            throw new ArgumentException(name);
        }

        /// <summary>
        /// Static fields initialize in textual order, so valueList already exists here; the OR of
        /// all six bits is 63.
        /// </summary>
        public static readonly int MASK_ALL_COLORS = 
            JavaShugar.reduce(
                JavaShugar.mapToInt(values(), gem => gem.Gem),
                0, (i, j) => i | j);

        public static Func<int, bool> HAS_EXACTLY_ONE_COLOR =
            gem => 
            {
                int val = gem & MASK_ALL_COLORS;
                // val & (val - 1) clears the lowest set bit, so the result is zero only for a
                // single bit: 4 & 3 is 0, which gives true, while 6 & 5 is 4, which gives false.
                // Zero is rejected by val > 0.
                return val > 0 && (val & (val - 1)) == 0;
            };

        public override string ToString()
        {
            return nameValue;
        }

        private int ordinal()
        {
            return (int)innerEnumValue;
        }
    }


}
