/*
 * What a running tutorial works with: its view, a player for animations, named tutorial objects
 * fetched singly or as a sequence, the tutorial system's data, and Shutdown together with an
 * isRunning flag.
 */
using System.Collections.Generic;
using M3.Animations;

namespace Tutorial.Base
{
    public interface ITutorialExecutionContext
    {
        ITutorialView view { get; }
        ICompositeOfAnimations actionPlayer { get; }
        TutorialObject GetTutorialObject(string objectName);
        IEnumerable<TutorialObject> GetTutorialObjects(string objectName);
        ITutorialSystem tutorialSystemData { get; }

        void Shutdown();

        bool isRunning { get; }
    }
}
