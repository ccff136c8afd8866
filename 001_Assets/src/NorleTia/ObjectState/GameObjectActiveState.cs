/*
 * Saves a GameObject's own active flag, switches it to a fixed desired value, and can put the
 * saved flag back.
 */
using System;
using UnityEngine;

namespace NorleTia.ObjectState
{
	public class GameObjectActiveState : EntityState
	{
		private bool? _previous;
		private bool _desiredState;
		private GameObject _object;

		public GameObjectActiveState(GameObject obj, bool desiredState)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			_object = obj;
			_desiredState = desiredState;
		}

		public override void RememberState()
		{
			// activeSelf records the object's own flag, not whether its parents are active.
			_previous = _object.activeSelf;
		}

		public override void RestoreState() 
		{
			// RememberState must run before RestoreState.
			if (_previous == null)
				throw new InvalidOperationException("Previous state unknown. Call RememberState first.");

			_object.SetActive(_previous.Value);
		}

		public override void SetToDesiredState()
		{
			_object.SetActive(_desiredState);
		}
	}
}
