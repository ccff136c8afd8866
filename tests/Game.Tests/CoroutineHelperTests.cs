using System.Collections;
using System.Collections.Generic;
using NorleTia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CoroutineHelperTests : EngineTest
	{
		[Fact]
		public void StartedCoroutineStepsThroughFramesAndStops()
		{
			var steps = new List<string>();
			IEnumerator Inner()
			{
				steps.Add("inner");
				yield return new WaitForSeconds(1f);
				steps.Add("inner done");
			}
			IEnumerator Routine()
			{
				steps.Add("start");
				yield return null;
				steps.Add("frame");
				yield return Inner();
				steps.Add("end");
			}

			CoroutineHelper.Start(Routine());
			Assert.Equal(new[] { "start" }, steps);
			EngineLoop.Step(0.1f);
			Assert.Equal(new[] { "start", "frame", "inner" }, steps);
			EngineLoop.RunFor(0.5f, 0.1f);
			Assert.Equal(3, steps.Count);
			EngineLoop.RunFor(0.6f, 0.1f);
			Assert.Equal(new[] { "start", "frame", "inner", "inner done", "end" }, steps);

			Coroutine stopped = CoroutineHelper.Start(Routine());
			CoroutineHelper.Stop(stopped);
			EngineLoop.RunFor(0.5f, 0.1f);
			Assert.Equal("start", steps[steps.Count - 1]);
		}
	}
}
