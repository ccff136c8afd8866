/*
 * Scene test that builds a field of the given size, fills it from a seeded color generator and
 * initializes the driver with it. Inspector buttons replay scripted paths in one of two ways.
 * Opponent moves are split into one-step paths fed to the driver with random pauses, then
 * completed. Bot moves are handed over whole. Every finished move path is logged through the
 * driver's OnMoveEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorleTia;
using JetBrains.Annotations;
using M3.Model.Impl;
using UnityEngine;
using UnityExtensions;
using Random = System.Random;

namespace M3.Components.Test
{
	public class Match3Test : MonoBehaviour
	{
		public AnimationPlayer AnimationPlayer;
		public Match3Driver Driver;
	    public Match3FieldAnimation FieldAnimation;
		public int FieldHeigth;
		public int FieldWidth;
		public int Seed;

		public Colors[] UsedColors = new[]{Colors.Blue, Colors.Green, Colors.Navy, Colors.Red, Colors.Violet, Colors.Yellow};
		/// <summary>
		/// A fixed seed makes the pause pattern repeatable. AddOpponentMoveItem1 reseeds it, while
		/// the other buttons continue the existing sequence.
		/// </summary>
		Random _random = new Random(0);
		private void OnMoveEnd(PointsPath obj)
		{
			Log.Trace(obj.ToString());
		}

		[UsedImplicitly]
		void Awake()
		{
			var field = new Field(FieldWidth, FieldHeigth);
			var colorGenerator = new ColorGenerator(Seed, UsedColors);
			field.Fill(colorGenerator);
			// The state seed is read after filling, so it is the generator's state once the
			// initial colors have been drawn.
			Driver.Initialize(new Match3State(colorGenerator.GetCurrentState(), field, UsedColors), false);
			Driver.OnMoveEnd += OnMoveEnd;
		}
		[UsedImplicitly]
		[InspectorButton]
		void AddOpponentMoveItem1()
		{
			_random = new Random(0);
			var testMove = new PointsPath(new Point(1, 3), "UURDRULLDDURURUDRDLLDLURURRDLDLLURRURLDDLDLUU", false);
			StartCoroutine(AddOpponentMoveItemCo(testMove, 0, 2));
		}
		[UsedImplicitly]
		[InspectorButton]
		void AddOpponentMoveItem2()
		{
			var testMove = new PointsPath(new Point(0, 0), "RRRDDDLLLUUU", false);
			StartCoroutine(AddOpponentMoveItemCo(testMove, 0, 2));
		}

        [UsedImplicitly]
		[InspectorButton]
		void AddOpponentMoveItem3()
		{
			var testMove = new PointsPath(new Point(1, 2), "LUURRRRDLDDDLDLLUUUUURRDRDDDLLURDL", false);
			StartCoroutine(AddOpponentMoveItemCo(testMove, 0, 0));
		}

        [UsedImplicitly]
		[InspectorButton]
		void AddOpponentMoveItem4()
		{
			var testMove = new PointsPath(new Point(0, 0), "RRRRRRLLLLLL", false);
			StartCoroutine(AddOpponentMoveItemCo(testMove, 0, 2));
		}

        [UsedImplicitly]
		[InspectorButton]
		void AddOpponentMoveItemBig1()
		{
			var testMove = new PointsPath(new Point(1, 1), "URRRRRDDDDLLLLLLURURURRRRDDLLLURUDLDLDDUUUURURDDLDLDDURURUULLLLDDDDRRURRUULLDLLDRRRURURUULLLDLDDDLDRRRRURRUUULULLDLLDDDRRRRURUULLLDLDRRRUUULLLDDDRRUUULLDDDRRURUULLDLDDRRRUUULLDLDLDDRRRUURULLLDDDRRURULULDLDLDRRRRUULLLDLDLDRRRRRUULLLDLLDRRRRURUULULLULDLDRDRRRRRUULULLLDLDDRRRRUUULDLLDDDDRRURURULLLLDDLDRRRRRUUUULLLLDLDDRRRUUULLLDDLDRDRRUURUULLLDLDDDRURUULDLDDRRURRURURULLLLDDRRRRUULLLLDDRRUU", false);
			StartCoroutine(AddOpponentMoveItemCo(testMove, 0, 0.2f));
		}

        [UsedImplicitly]
		[InspectorButton]
		void AddOpponentMoveItemBig2()
		{
			var testMove = new PointsPath(new Point(0, 0), "RRRRRRDLLLLLLDRRRRRRDLLLLLLDRRRRRRDLLLLLLUUUUURDDDDDRUUUUURDDDDDRUUUUURDDDDDRUUUUU", false);
			StartCoroutine(AddOpponentMoveItemCo(testMove, 0, 0.8f));
		}

        [UsedImplicitly]
		[InspectorButton]
		void AddBotMoveItem1()
		{
			var testMove = new PointsPath(new Point(0, 0), "RRRDDDLLLUUU", false);
			Driver.MoveWithBotAnimation(testMove, AnimationPlayer);
		}

        [UsedImplicitly]
		[InspectorButton]
		void AddBotMoveItem3()
		{
			var testMove = new PointsPath(new Point(1, 2), "LUURRRRDLDDDLDLLUUUUURRDRDDDLLURDL", false);
			Driver.MoveWithBotAnimation(testMove, AnimationPlayer);
		}

		IEnumerator AddOpponentMoveItemCo(PointsPath path, float waitMin, float waitMax)
		{
			var testMovesSteps = BuildSteps(path);
			foreach (var step in testMovesSteps)
			{
				Driver.MoveWithOpponentAnimationPartial(step, AnimationPlayer);
				// About 70% of steps go on with no pause at all.
				if (_random.NextDouble() < 0.7)
					continue;
				// A pause lasts a uniform real-time duration in [waitMin, waitMax). For example, 0
				// and 2 give up to two seconds, unaffected by time scale.
				yield return new WaitForSecondsRealtime(waitMin + (float) _random.NextDouble()*(waitMax - waitMin));
			}

			// The move is completed only after every step has been handed to the driver.
			Driver.PendCompleteMoveAnimationForOpponentWithParts();
		}

		/// <summary>
		/// The passed path is consumed: each MakeStep advances it until Count is 0. A twelve-letter
		/// path yields twelve one-letter paths, each starting at the cell the previous step
		/// reached.
		/// </summary>
		static List<PointsPath> BuildSteps(PointsPath testMove)
		{
			var list = new List<PointsPath>();
			while (testMove.Count > 0)
			{
				list.Add(new PointsPath(testMove.currentPoint, PointsPath.DirectionToChar(testMove.nextStep).ToString(), false));
				testMove.MakeStep();
			}

			return list;
		}
	}
}
