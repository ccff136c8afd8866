/*
 * Kinds of game, with Undefined as the zero value.
 */
namespace Model
{
    public enum GameTypes
    {
        Undefined,
        Tutorial,
        PveBase
    }
}
