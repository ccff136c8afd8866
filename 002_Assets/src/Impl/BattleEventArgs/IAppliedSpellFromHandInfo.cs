/*
 * A spell applied from hand, which adds an index.
 */
namespace Model {

    public interface IAppliedSpellFromHandInfo : IAppliedSpellInfo {
		int index { get; }
	}
}
