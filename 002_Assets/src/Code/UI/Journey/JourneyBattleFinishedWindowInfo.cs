/*
 * Read-only data for JourneyBattleFinishedWindow: the result, character, text key, optional reward
 * card and catalog, plus the win and lose callbacks. The event id stays private and is handed only
 * to those callbacks through OnWin and OnLose, so the window never handles it.
 */
using System;
using NorleTia.WinSystem;
using Model;
using Model.Journey;
using UI.Battle;
using UI.Windows.Match3;

// ReSharper disable once CheckNamespace
namespace UI.Journey
{
    public class JourneyBattleFinishedWindowInfo : BaseWindowInfo
    {
        public readonly JourneyBattleResult battleResult;
        public readonly string character;
        public readonly string text;
        /// <summary>
        /// May be null; the window then hides the reward area and uses the continue label.
        /// </summary>
        public readonly UnitCardData reward;
        public readonly ICatalog catalog;
        private readonly int _eventId;
        private readonly Action<int> _winCallback;
        private readonly Action<int> _loseCallback;
        
        public JourneyBattleFinishedWindowInfo(JourneyBattleResult battleResult, string character, string text, 
            UnitCardData reward, Action<int> winCallback, Action<int> loseCallback, int eventId, ICatalog catalog)
        {
            this.battleResult = battleResult;
            this.character = character;
            this.text = text;
            this.reward = reward;
            this.catalog = catalog;
            _eventId = eventId;
            _winCallback = winCallback;
            _loseCallback = loseCallback;
        }

        /// <summary>
        /// Matches the WindowType that JourneyBattleFinishedWindow declares, JourneyBattleFinished.
        /// </summary>
        public override WindowType windowType => (M3WindowType) EWindowType.JourneyBattleFinished;

        public override bool isUrgent => false;
        
        protected override bool isSingle => true;

        /// <summary>
        /// Passes the stored event id to the win callback; OnLose does the same with the lose
        /// callback.
        /// </summary>
        public void OnWin()
        {
            _winCallback.Fire(_eventId);
        }

        public void OnLose()
        {
            _loseCallback.Fire(_eventId);
        }
    }
}
