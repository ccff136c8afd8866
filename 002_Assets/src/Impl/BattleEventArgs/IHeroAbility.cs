/*
 * A hero ability's dictionary id, spell price and spell progress.
 */
namespace Model {

    public interface IHeroAbility {
		int idDictionary { get; }

		int spellPrice { get; }

		int spellProgress { get; }
	}
}
