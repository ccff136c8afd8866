/*
 * Provides editor buttons for running the AI on the live field and playing its answer. Each button
 * calls Solve with fixed goals. Solve runs AiAdapter.FindSolution on a background worker, and the
 * worker hands control back through the main-thread dispatcher. OnSolutionFound then logs the
 * elapsed time and queues the move and collapse animations through the driver and animation
 * player. _solution, _goals and _sw are written before or by the worker and read in the
 * main-thread callback.
 */
using System.Diagnostics;
using NorleTia;
using M3.Animations;
using M3.Components;
using UnityEngine;

namespace M3.AI.Test
{
    public class AiTestComponent : MonoBehaviour
    {
        public Match3Driver Driver;
        public AnimationPlayer AnimationPlayer;
        public Match3FieldAnimationsOpponentSimple MoveAnimations;

        private Stopwatch _sw;
        private PointsPath _solution;
        private Goal[] _goals;
        /// <summary>
        /// Cached on the first Solve call, which happens before the worker starts, so the
        /// background work only enqueues on an already obtained dispatcher.
        /// </summary>
        private UnityMainThreadDispatcher _dispatcher;

        [InspectorButton]
        public void LoadPatterns()
        {
            AiAdapter.EnsureInitialized();
        }

        [InspectorButton]
        public void Solve3Blue()
        {
            Solve(new Goal {color = Colors.Blue, count = 3});
        }

        [InspectorButton]
        public void Solve3Green()
        {
            Solve(new Goal {color = Colors.Green, count = 3});
        }

        [InspectorButton]
        public void Solve3Red()
        {
            Solve(new Goal { color = Colors.Red, count = 3 });
        }

        [InspectorButton]
        public void Solve3Yellow()
        {
            Solve(new Goal { color = Colors.Yellow, count = 3 });
        }

        [InspectorButton]
        public void Solve3Yellow3Red()
        {
            Solve(new Goal { color = Colors.Yellow, count = 3 }, new Goal { color = Colors.Red, count = 3});
        }

        [InspectorButton]
        public void Solve3Yellow3Blue()
        {
            Solve(new Goal { color = Colors.Yellow, count = 3 }, new Goal { color = Colors.Blue, count = 3 });
        }

        [InspectorButton]
        public void Solve4Blue()
        {
            Solve(new Goal { color = Colors.Blue, count = 4 });
        }

        [InspectorButton]
        public void Solve4Green()
        {
            Solve(new Goal { color = Colors.Green, count = 4 });
        }

        [InspectorButton]
        public void Solve4Red()
        {
            Solve(new Goal { color = Colors.Red, count = 4 });
        }

        [InspectorButton]
        public void Solve4Yellow()
        {
            Solve(new Goal { color = Colors.Yellow, count = 4 });
        }

        public void Solve(params Goal[] goals)
        {
            _goals = goals;
            // The stopwatch starts before pattern loading, so the logged time includes
            // initialization as well as the search.
            _sw = Stopwatch.StartNew();

            if (_dispatcher == null)
                _dispatcher = UnityMainThreadDispatcher.instance;

            AiAdapter.EnsureInitialized();
            var bw = new BasicBackgroundWorker();
            bw.EnqueueWork(() =>
            {
                // The worker stores the result and then schedules the callback, so the main thread
                // reads _solution only after it has been written.
                _solution = AiAdapter.FindSolution(Driver.game.field, _goals, new AISettings(1, 1, 50, 5));
                _dispatcher.Enqueue(OnSolutionFound);
            });
        }



        private void OnSolutionFound()
        {
            // _solution may be null when no path was found; MakeMove then does nothing.
            Log.WarningWitoutStack("Elapsed: {0} found: {1}", _sw.Elapsed, _solution);
            MakeMove();
        }

        /// <summary>
        /// Queues the turn in a fixed order: the opponent move animation, then the driver's
        /// move-and-collapse, with trace actions placed between them so the logs mark each stage.
        /// </summary>
        public void MakeMatch3Turn(PointsPath path, ICompositeOfAnimations animations)
        {
            Log.Trace("MakeMatch3Turn {0}", path);
            animations.AppendAction(() => Log.Trace("MakeMatch3Turn:StartTurn {0}", path));
            animations.AddAnimation(MoveAnimations.CreateMoveAnimationForOpponent(path));
            animations.AppendAction(() => Log.Trace("MakeMatch3Turn:AfterMove before collapse {0}", path));
            animations.AddAnimation(Driver.CreateMoveAndCollapseIfNeededAction(path, DisappearStyle.Normal));
            animations.AppendAction(() => Log.Trace("MakeMatch3Turn:AfterCollapse {0}", path));
        }

        private void MakeMove()
        {
            if (_solution != null)
            {
                MakeMatch3Turn(_solution, AnimationPlayer);
                // Cleared after use so a second callback does not replay the same move.
                _solution = null;

                _goals = null;
            }
        }
    }
}
