/*
 * A unit instance: core parameters, id, prototype unit, effects and options.
 */
namespace Model {

	public interface IUnit : IUnitCoreParameters {
		int id { get; }
		IUnitInfo prototypeUnit { get; }

		IEffect[] effects { get; }

		IUnitOptions options { get; }
	}
}
