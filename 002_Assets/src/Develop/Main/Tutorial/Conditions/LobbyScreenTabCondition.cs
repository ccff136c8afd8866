/*
 * Tutorial condition that can start only while the single lobby screen shows one of the tabs
 * listed at construction.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Tutorial.Base;
using UI.Lobby;

namespace Tutorial.Conditions
{
    public class LobbyScreenTabCondition : LobbyScreenTabConditionBase, ITutorialCondition
    {
        private readonly LobbyScreen.CurrentScreenState[] _interestedStates;
        
        public LobbyScreenTabCondition([NotNull] params LobbyScreen.CurrentScreenState[] interestedStates)
        {
            // At least one tab is required; a null or empty list throws, since it could never
            // match.
            if (interestedStates == null)
                throw new ArgumentNullException("interestedStates");
            
            if (interestedStates.Length == 0)
                throw new ArgumentException("Value cannot be an empty collection.", "interestedStates");

            _interestedStates = interestedStates;
        }
        
        /// <summary>
        /// The check runs on each read, so the result follows tab switches.
        /// </summary>
        public bool canStarted => lobbyScreen != null && _interestedStates.Contains(lobbyScreen.currentScreenState);
    }
}
