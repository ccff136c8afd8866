// Stand-in for Unity's MonoBehaviour (engine not available here): lifecycle messages found by name, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		bool _enabledCalled;

		public bool useGUILayout { get; set; } = true;

		// --- lifecycle -------------------------------------------------------------------------------

		internal void OnHierarchyActiveChanged(bool active)
		{
			if (active)
			{
				if (!_awoken)
				{
					_awoken = true;
					Send("Awake");
				}
				if (enabled && !_enabledCalled && !_destroyed && gameObject.activeInHierarchy)
				{
					_enabledCalled = true;
					EngineLoop.QueueStart(this);
					Send("OnEnable");
				}
			}
			else
			{
				EngineLoop.StopCoroutines(this, null);
				if (_enabledCalled)
				{
					_enabledCalled = false;
					Send("OnDisable");
				}
			}
		}

		internal override void OnEnabledChanged(bool value)
		{
			if (!_awoken || _destroyed || !gameObject.activeInHierarchy) return;
			if (value && !_enabledCalled)
			{
				_enabledCalled = true;
				EngineLoop.QueueStart(this);
				Send("OnEnable");
			}
			else if (!value && _enabledCalled)
			{
				_enabledCalled = false;
				Send("OnDisable");
			}
		}

		internal void SendDestroyed()
		{
			if (_destroyed) return;
			EngineLoop.StopCoroutines(this, null);
			EngineLoop.CancelInvokes(this, null);
			if (_awoken) Send("OnDestroy");
			_destroyed = true;
			EngineLoop.behaviours.Remove(this);
		}

		internal bool isRunning { get { return _enabledCalled && !_destroyed; } }

		static readonly ConcurrentDictionary<(Type, string), MethodInfo> s_methods = new ConcurrentDictionary<(Type, string), MethodInfo>();

		static MethodInfo FindMethod(Type type, string name)
		{
			return s_methods.GetOrAdd((type, name), key =>
			{
				for (Type t = key.Item1; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == key.Item2 && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) return m;
				}
				return null;
			});
		}

		/// <summary>Calls a message method by name, as Unity does; exceptions are logged, not thrown.</summary>
		internal bool Send(string method, object arg = null)
		{
			MethodInfo m = FindMethod(GetType(), method);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
				// Only the enumerator that Start returns is run as a coroutine. Unity also runs
				// some other messages, such as collision and trigger callbacks, as coroutines when
				// they return IEnumerator; here such an enumerator is dropped without being
				// stepped.
				if (result is IEnumerator routine && method == "Start") StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException, this);
			}
			return true;
		}

		internal bool CallByName(string method, object arg) { return Send(method, arg); }

		// --- coroutines ------------------------------------------------------------------------------

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (_destroyed || gameObject == null || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = FindMethod(GetType(), methodName);
			var routine = m?.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			Coroutine c = StartCoroutine(routine);
			if (c != null) c.methodName = methodName;
			return c;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) EngineLoop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { if (routine != null) EngineLoop.StopCoroutines(this, c => c.root == routine); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null); }

		// --- invoke ----------------------------------------------------------------------------------

		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
		/// <summary>
		/// There is no check on repeatRate here. A rate of zero or below gives a single call,
		/// because the loop repeats only a positive rate. Unity instead throws a UnityException for
		/// any nonzero rate that is not above 0.00001.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineLoop.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }
		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
		public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }

		public static void print(object message) { Debug.Log(message); }
	}
}
