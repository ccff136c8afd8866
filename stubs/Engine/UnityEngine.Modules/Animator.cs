// Stand-in for Unity's Animator (engine not available here): nothing animates. A parameter comes into being, with its
// type, at the first Set or ResetTrigger of its name; parameters lists them. A trigger stays set until ResetTrigger or
// Rebind, unless the controller (a blank placeholder, see RuntimeAnimatorController) has a clip that it starts: a
// trigger set, or an int or bool changed, starts the clip of its name, which consumes the trigger and sends the
// clip's animation events to the GameObject's behaviours after their time.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's enum also has Float = 1; this stub has no float parameters.
	/// </summary>
	public enum AnimatorControllerParameterType
	{
		Int = 3,
		Bool = 4,
		Trigger = 9
	}

	public sealed class AnimatorControllerParameter
	{
		public string name { get; internal set; }
		public AnimatorControllerParameterType type { get; internal set; }
	}

	/// <summary>
	/// Unlike Unity's Animator, there are no getters such as GetBool or GetInteger, and no
	/// SetFloat.
	/// </summary>
	public class Animator : Behaviour
	{
		sealed class Parameter
		{
			public string name;
			public AnimatorControllerParameterType type;
			public int value;
		}

		readonly List<Parameter> _parameters = new List<Parameter>();
		[SerializeField] RuntimeAnimatorController m_Controller;

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

		/// <summary>A copy of the parameters, in the order they came into being.</summary>
		public AnimatorControllerParameter[] parameters
		{
			get
			{
				var result = new AnimatorControllerParameter[_parameters.Count];
				for (int i = 0; i < result.Length; i++)
					result[i] = new AnimatorControllerParameter { name = _parameters[i].name, type = _parameters[i].type };
				return result;
			}
		}

		/// <summary>Sets a bool, or a trigger of that name, as in Unity.</summary>
		public void SetBool(string name, bool value) { Set(name, AnimatorControllerParameterType.Bool, value ? 1 : 0); }
		public void SetInteger(string name, int value) { Set(name, AnimatorControllerParameterType.Int, value); }
		public void SetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, 1); }
		public void ResetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, 0); }

		/// <summary>Every parameter back to its default: false, 0, trigger not set.</summary>
		public void Rebind()
		{
			foreach (Parameter p in _parameters) p.value = 0;
		}

		void Set(string name, AnimatorControllerParameterType type, int value)
		{
			Parameter p = Find(name);
			if (p == null)
			{
				p = new Parameter { name = name, type = type };
				_parameters.Add(p);
			}
			else if (!Fits(p.type, type))
			{
				Debug.LogWarning("Parameter '" + name + "' does not exist.", this);
				return;
			}
			if (p.value == value) return;
			p.value = value;
			if (value != 0 || p.type != AnimatorControllerParameterType.Trigger) Play(p);
		}

		void Play(Parameter p)
		{
			if (m_Controller == null) return;
			foreach (AnimationClip clip in m_Controller.animationClips)
			{
				if (clip.name != p.name) continue;
				if (p.type == AnimatorControllerParameterType.Trigger) p.value = 0;
				foreach (AnimationEvent e in clip.events)
					foreach (MonoBehaviour receiver in GetComponents<MonoBehaviour>())
						EngineLoop.AddInvoke(receiver, e.functionName, e.time, 0f);
			}
		}

		Parameter Find(string name) { return _parameters.Find(p => p.name == name); }

		/// <summary>A trigger answers to the bool calls too, as in Unity.</summary>
		static bool Fits(AnimatorControllerParameterType actual, AnimatorControllerParameterType asked)
		{
			return actual == asked || actual == AnimatorControllerParameterType.Trigger && asked == AnimatorControllerParameterType.Bool;
		}
	}
}
