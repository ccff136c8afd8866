/*
 * Tutorial services. Data hints are stored and read by name, named events are triggered and
 * exposed through an event, tutorials are marked completed by name, and an animation player can be
 * set.
 */
using System;
using NorleTia;
using M3.Animations;

namespace Tutorial.Base
{
    public interface ITutorialSystem
    {
        void SetupDataHint(string hintName, ObjectOrArray data);
        ObjectOrArray GetDataHint(string hintName);

        /// <summary>
        /// Takes the same string event name that tutorialEvents handlers receive.
        /// </summary>
        void TriggerEvent(string eventName);
        event Action<string> tutorialEvents;

        void MarkTutorialAsCompleted(string name);

        ICompositeOfAnimations animationPlayerOvveride { get; set; }
    }
}
