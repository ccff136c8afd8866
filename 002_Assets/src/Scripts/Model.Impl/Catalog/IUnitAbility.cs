/*
 * A unit ability exposes only its title, read-only.
 */
namespace Model
{
    public interface IUnitAbility
    {
        string title { get; }
    }
}
