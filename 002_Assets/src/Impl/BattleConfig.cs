/*
 * Reads the mana increment from the optional "battle" object, using 5 when that object is absent
 * and as the GetInt default.
 */
namespace Model.Impl {

    using NorleTia;
    using Config;

    internal class BattleConfig : IBattleConfig {
        public BattleConfig(ObjectOrArray parameters) {
            var battleParams = parameters.GetObject("battle");
            manaAdd = battleParams != null ? battleParams.GetInt("manaAdd", 5) : 5;
        }

        public int manaAdd { get; private set; }
    }

}
