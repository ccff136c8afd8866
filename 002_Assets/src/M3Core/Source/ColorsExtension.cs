/*
 * Maps each color to its own power of two, so codes of several colors can be combined with bitwise
 * OR without overlap, e.g. Blue | Red = 4 | 32 = 36; any other value throws
 * ArgumentOutOfRangeException.
 */
using System;

namespace M3
{
    public static class ColorsExtension
    {
        public static int GetColorHash(this Colors c)
        {
            switch (c)
            {
                case Colors.Undefined:
                    return 1;
                case Colors.None:
                    return 2;
                case Colors.Blue:
                    return 4;
                case Colors.Green:
                    return 8;
                case Colors.Navy:
                    return 16;
                case Colors.Red:
                    return 32;
                case Colors.Violet:
                    return 64;
                case Colors.Yellow:
                    return 128;
                default:
                    throw new ArgumentOutOfRangeException("c", c, null);
            }
        }
    }
}
