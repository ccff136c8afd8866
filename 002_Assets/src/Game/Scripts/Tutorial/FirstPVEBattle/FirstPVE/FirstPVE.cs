/*
 * Session-wide static state for the PVE opponent tutorials. It holds a set of opponent ids whose
 * tutorial already ran, which lasts as long as the process, and the one TutorialObject tag naming
 * the current opponent button pve.currentOpponent.
 */
using System.Collections.Generic;
using Tutorial.Base;
using UI.Lobby.PVE;
using UnityEngine;

namespace Tutorial.FirstPVEBattle
{
    public class FirstPVE
    {
        public const string TUTORIAL_OBJECT = "pve.currentOpponent";
        private static readonly HashSet<long> RunnedTutorials = new HashSet<long>();
        private static TutorialObject _tutorialObject;

        public static void MarkOpponentTutorialAsCompleted(long opponentId)
        {
            // HashSet ignores duplicates, so marking the same id twice is harmless.
            RunnedTutorials.Add(opponentId);
        }

        public static bool IsOpponentTutorialCompletedThisSession(long opponentId)
        {
            return RunnedTutorials.Contains(opponentId);
        }

        public static void RegisterTutorialObject(PVEOpponentButtonPrefabProxy pveOpponentButtonPrefabProxy)
        {
            // Removes the tag from the previously registered button so the name points at one
            // button.
            if (_tutorialObject)
                Object.Destroy(_tutorialObject);
            _tutorialObject = pveOpponentButtonPrefabProxy.GetOrAddComponent<TutorialObject>();
            _tutorialObject.SetName(TUTORIAL_OBJECT);
        }
    }
}
