/*
 * Tutorial condition that passes once the battle counter in user settings reaches 3. A missing
 * value counts as "0", so a stored "2" fails and "3" passes.
 */
namespace Tutorial.Base.Conditions
{
    public class ThreeBattlesComplete : ITutorialCondition
    {
        private const string SETTINGS_BATTLE_COUNTER_KEY = "battleCounter";
        private Model.IGameModel _gameModel;
        public bool canStarted
        {
            get
            {
                _gameModel = Main.Game.GetModelUnsafe();
                var count = _gameModel.userSettings.GetValue(SETTINGS_BATTLE_COUNTER_KEY, "0");
                return int.Parse(count) >= 3;
            }
        }
    }
}
