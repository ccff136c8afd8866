/*
 * An arena's id, title, cup count, field width and height, and its field colors.
 */
using M3;

namespace Model
{
    public interface IArena
    {
        int id { get; }
        string title { get; }
        int cups { get; }
        int fieldWidth { get; }
        int fieldHeight { get; }
        Colors[] fieldColors { get; }
    }
}
