/*
 * Tutorial condition that passes while the named tutorial is still not completed. It is the
 * opposite of TutorialCompleted, except that an unknown name makes both pass.
 */
using System.Linq;

namespace Tutorial.Base.Conditions
{
    public class TutorialNotCompleted : ITutorialCondition
    {
        private readonly string _tutorialName;

        public TutorialNotCompleted(string tutorialName)
        {
            _tutorialName = tutorialName;
        }

        public bool canStarted
        {
            get
            {
                ITutorial tutorial = Main.Game.GetModel().tutorialSystem.registeredTutorials.FirstOrDefault(t => t.tutorialName == _tutorialName);
                if (tutorial == null)
                    return true;

                return tutorial.isNotCompleted != false;
            }
        }
    }
}
