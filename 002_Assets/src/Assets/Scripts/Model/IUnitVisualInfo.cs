/*
 * A unit's core parameters plus its code, rarity and color demands.
 */
namespace Model
{
    public interface IUnitVisualInfo : IUnitCoreParameters
    {
        string code { get; }
        int rarity { get; }
        UnitColorDemand[] colorDemands { get; }
    }
}
