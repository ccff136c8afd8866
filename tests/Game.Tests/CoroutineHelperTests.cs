/*
 * Checks that a coroutine started through CoroutineHelper keeps running across a scene load, and
 * that once stopped it advances no more.
 */
using System.Collections;
using NorleTia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class CoroutineHelperTests : EngineTest
	{
		[Fact]
		public void HelperCoroutineSurvivesSceneLoadUntilStopped()
		{
			int ticks = 0;
			IEnumerator Tick()
			{
				while (true)
				{
					ticks++;
					yield return null;
				}
			}

			Coroutine running = CoroutineHelper.Start(Tick());
			SceneManager.LoadScene("Lobby");
			EngineLoop.Step(0.1f);
			EngineLoop.Step(0.1f);
			Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
			// Three ticks: one when Start runs the body up to its first yield, then one for each
			// of the two steps.
			Assert.Equal(3, ticks);

			CoroutineHelper.Stop(running);
			EngineLoop.RunFor(0.5f, 0.1f);
			Assert.Equal(3, ticks);
		}
	}
}
