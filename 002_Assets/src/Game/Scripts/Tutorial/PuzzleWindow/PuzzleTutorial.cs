/*
 * Static hooks that the puzzle windows call to report what happens to the tutorial system, each
 * raising one named event on the game model. A helper also tags the current puzzle button so
 * scenarios can find it by name.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Main;
using Tutorial.Base;
using UI.Puzzles;
using UnityEngine;

namespace Tutorial.PuzzleWindow
{
    public class PuzzleTutorial
    {
        /// <summary>
        /// Event names are plain strings, and tutorial event matching such as WhenTutorialEvent
        /// compares them exactly. A scenario waiting on one must use the same text.
        /// </summary>
        public const string SELECT_WINDOW_STARTED = "SELECT_WINDOW_STARTED";
        public const string SELECT_WINDOW_PENDED = "SELECT_WINDOW_PENDED";
        public const string SOLVE_WINDOW_STARTED = "SOLVE_WINDOW_STARTED";
        public const string START_PUZZLE_BUTTON_PRESSED = "START_PUZZLE_BUTTON_PRESSED";
        public const string SOLVE_WINDOW_CLOSED = "SOLVE_WINDOW_CLOSED";
        public const string BUTTON_OBJECT_NAME = "tutorial.puzzle.element";

        public static void ReportPuzzleSelectWindowStarted()
        {
            // This is the only report that is also traced to the log.
            NorleTia.Log.Trace("[TS] ReportPuzzleSelectWindowStarted");
            Game.GetModel().tutorialSystem.TriggerEvent("SELECT_WINDOW_STARTED");
        }

        public static void ReportSolveWindowStarted()
        {
            Game.GetModel().tutorialSystem.TriggerEvent("SOLVE_WINDOW_STARTED");
        }

        public static void SetupCurrentPuzzleButton(PuzzleButton currentButton)
        {
            // Destroys every existing tutorial.puzzle.element tag first, so only the current
            // button carries the name.
            TutorialObject.GetTutorialObjects("tutorial.puzzle.element").ForEach(new System.Action<TutorialObject>(Object.Destroy));
            currentButton.transform.GetOrAddComponent<TutorialObject>().SetName("tutorial.puzzle.element");
        }

        public static void ReportStartPuzzleButtonPressed()
        {
            Game.GetModel().tutorialSystem.TriggerEvent("START_PUZZLE_BUTTON_PRESSED");
        }

        public static void ReportSolveWindowClosed()
        {
            Game.GetModel().tutorialSystem.TriggerEvent("SOLVE_WINDOW_CLOSED");
        }

        public static void SyncWithTutorial([NotNull] System.Action action)
        {
            Game.SyncWithTutorial(action);
        }

        public static void ReportSolveWindowPended()
        {
            Game.GetModel().tutorialSystem.TriggerEvent("SELECT_WINDOW_PENDED");
        }
    }
}
