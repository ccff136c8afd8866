/*
 * Unit options; veteranoRemain may be null.
 */
namespace Model
{
    public interface IUnitOptions
    {
        int? veteranoRemain { get; }
    }
}
