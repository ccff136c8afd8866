/*
 * Lets callers check an Animator for a parameter by name, or by name and type, before using it. It
 * scans the parameters linearly and returns false when none match.
 */
using UnityEngine;

namespace UnityEngine
{
	public static class AnimatorExtensions
	{
		public static bool HasParameter(this Animator self, string name)
		{
			var pars = self.parameters;
			foreach (AnimatorControllerParameter par in pars)
			{
				if (par.name == name)
				{
					return true;
				}
			}

			return false;
		}

		public static bool HasParameterOfType(this Animator self, string name, AnimatorControllerParameterType type)
		{
			var pars = self.parameters;
			foreach (AnimatorControllerParameter par in pars)
			{
				if (par.type == type && par.name == name)
				{
					return true;
				}
			}

			return false;
		}
	}
}
