using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Base of tests that need the engine: a fresh world, a data folder of its own, the game's Resources.</summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected EngineTest()
		{
			EngineLoop.Reset(dataFolder, GameRoot);
		}

		public static string GameRoot
		{
			get
			{
				string dir = AppContext.BaseDirectory;
				while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj"))) dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		public virtual void Dispose()
		{
			EngineLoop.Reset(dataFolder, GameRoot);
			try { Directory.Delete(dataFolder, true); } catch (IOException) { }
		}
	}
}
