/*
 * The colors: Undefined is -1, None is 0 and the six named colors run from 1 to 6.
 */
namespace M3
{
    public enum Colors
    {
        Undefined = -1,
        None = 0,
        Blue = 1,
        Green = 2,
        Navy = 3,
        Red = 4,
        Violet = 5,
        Yellow = 6
    }
}
