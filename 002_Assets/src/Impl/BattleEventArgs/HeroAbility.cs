/*
 * Reads a hero ability's spell price and progress, and the dictionary id from its nested "spell"
 * object.
 */
namespace Model.Impl.BattleEventArgs {

    using NorleTia;

    public class HeroAbility : IHeroAbility {
		public HeroAbility(IObject srcObj) {
			spellPrice = srcObj.GetInt("spellPrice");
			spellProgress = srcObj.GetInt("spellProgress");

			idDictionary = srcObj.GetObject("spell").GetInt("idDictionary");
		}

		public int idDictionary { get; private set; }

		public int spellPrice { get; private set; }

		public int spellProgress { get; private set; }
	}

}
