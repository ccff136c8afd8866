/*
 * Four directions plus None, which is 0 and therefore the default value.
 */
namespace M3
{
    public enum Direction
    {
        None = 0,
        Up,
        Down,
        Left,
        Rigth
    }
}
