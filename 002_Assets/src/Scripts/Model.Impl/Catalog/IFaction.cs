/*
 * A faction's read-only numeric id, title and string code.
 */
namespace Model
{
    public interface IFaction
    {
        int id { get; }
        string title { get; }
        string code { get; }
    }
}
