// The engine stand-in's own frame loop (Unity's player loop is not available here): host/ and tests drive it.
// A frame: time advances, a pending scene loads, Start for new behaviours, Update, Invoke calls,
// coroutines, LateUpdate, end-of-frame coroutines, then the objects destroyed during the frame go.
// Work posted from other threads (finished web requests, bundle loads) runs first in a frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
		static readonly ConcurrentQueue<KeyValuePair<int, Action>> s_posted = new ConcurrentQueue<KeyValuePair<int, Action>>();

		/// <summary>Counts the engine's starts (Reset): work begun in an earlier world is dropped, not run in a later one.</summary>
		internal static int world { get; private set; }

		/// <summary>Set by Application.Quit(); the host's loop ends on it.</summary>
		public static bool quitRequested { get; internal set; }

		/// <summary>
		/// Starts a fresh engine: destroys every object, resets time and scenes, keeps persistent data and PlayerPrefs
		/// in <paramref name="dataFolder"/>, and reads Resources from every folder named "Resources" below <paramref name="gameRoot"/>.
		/// </summary>
		public static void Reset(string dataFolder, string gameRoot)
		{
			foreach (GameObject go in gameObjects.ToArray())
				if (!go._destroyed && go.transform.parent == null) go.DestroyNow();
			gameObjects.Clear();
			behaviours.Clear();
			s_pendingStart.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroy.Clear();
			world++;
			s_posted.Clear();
			quitRequested = false;
			Time.Reset();
			Input.Reset();
			SceneManager.Reset();
			Directory.CreateDirectory(dataFolder);
			Application.Reset(dataFolder, gameRoot);
			PlayerPrefs.Open(Path.Combine(dataFolder, "PlayerPrefs.json"));
			Resources.Reset(gameRoot);
		}

		/// <summary>Runs one frame of <paramref name="deltaTime"/> seconds.</summary>
		public static void Step(float deltaTime = 1f / 30f)
		{
			RunPosted();
			Time.Advance(deltaTime);
			SceneManager.LoadPending();
			RunStarts();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isRunning && mb._started) mb.Send("Update");
			RunInvokes();
			StepCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isRunning && mb._started) mb.Send("LateUpdate");
			StepCoroutines(true);
			RunDestroys();
		}

		/// <summary>Runs frames until <paramref name="condition"/> holds; false when the time runs out first.</summary>
		public static bool RunUntil(Func<bool> condition, float timeoutSeconds, float deltaTime = 1f / 30f)
		{
			for (float t = 0f; !condition(); t += deltaTime)
			{
				if (t >= timeoutSeconds || quitRequested) return condition();
				Step(deltaTime);
			}
			return true;
		}

		public static void RunFor(float seconds, float deltaTime = 1f / 30f)
		{
			for (float t = 0f; t < seconds; t += deltaTime) Step(deltaTime);
		}

		/// <summary>Sends OnApplicationPause(paused) to every running behaviour, as a device does when the app leaves or returns.</summary>
		public static void SetPaused(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb._awoken && !mb._destroyed) mb.Send("OnApplicationPause", paused);
		}

		internal static void SendQuit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb._awoken && !mb._destroyed) mb.Send("OnApplicationQuit");
		}

		// --- work posted from other threads ------------------------------------------------------------

		/// <summary>
		/// Thread-safe: queues <paramref name="action"/> to run on the loop's thread at the start of the next Step,
		/// unless the engine has been Reset since <paramref name="startedInWorld"/> (the <see cref="world"/> the work began in).
		/// </summary>
		internal static void Post(int startedInWorld, Action action)
		{
			s_posted.Enqueue(new KeyValuePair<int, Action>(startedInWorld, action));
		}

		static void RunPosted()
		{
			for (int n = s_posted.Count; n > 0 && s_posted.TryDequeue(out KeyValuePair<int, Action> posted); n--)
			{
				if (posted.Key != world) continue;
				try
				{
					posted.Value();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		// --- start -----------------------------------------------------------------------------------

		internal static void QueueStart(MonoBehaviour mb)
		{
			if (!mb._started) s_pendingStart.Add(mb);
		}

		static void RunStarts()
		{
			while (s_pendingStart.Count > 0)
			{
				MonoBehaviour[] pending = s_pendingStart.ToArray();
				s_pendingStart.Clear();
				foreach (MonoBehaviour mb in pending)
				{
					if (mb._started || !mb.isRunning) continue;
					mb._started = true;
					mb.Send("Start");
				}
			}
		}

		// --- coroutines ------------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			s_coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (c.owner == (object)owner && (match == null || match(c))) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.finished = true;
			s_coroutines.Remove(c);
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (IsReady(c, endOfFrame)) Advance(c);
		}

		static bool IsReady(Coroutine c, bool endOfFrame)
		{
			if (c.finished) return false;
			if (c.waitingFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || c.lastFrame == Time.frameCount) return false;
			switch (c.waitingFor)
			{
				case WaitForSeconds _: return Time.time >= c.resumeTime;
				case Coroutine other: return other.finished;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void Advance(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			c.waitingFor = null;
			while (!c.finished)
			{
				if (c.stack.Count == 0)
				{
					Finish(c);
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, c.owner);
					Finish(c);
					return;
				}
				if (c.finished) return;
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
				c.waitingFor = y;
				return;
			}
		}

		// --- invoke ----------------------------------------------------------------------------------

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeatRate;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeatRate)
		{
			s_invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, repeatRate = repeatRate });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_invokes.Exists(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_invokes.ToArray())
			{
				if (i.time > Time.time || !s_invokes.Contains(i)) continue;
				if (i.repeatRate > 0f) i.time += i.repeatRate;
				else s_invokes.Remove(i);
				if (!i.owner._destroyed) i.owner.Send(i.method);
			}
		}

		// --- destroy ---------------------------------------------------------------------------------

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> pair in s_destroy.ToArray())
			{
				if (pair.Value > Time.time) continue;
				s_destroy.Remove(pair);
				if (pair.Key) pair.Key.DestroyNow();
			}
		}
	}
}
