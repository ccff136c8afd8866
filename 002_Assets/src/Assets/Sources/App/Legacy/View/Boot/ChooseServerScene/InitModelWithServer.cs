/*
 * Unity component whose InitModel starts the game against the host set in the inspector.
 */
using UnityEngine;

namespace Components.ChooseServerScene
{
	public class InitModelWithServer : MonoBehaviour
	{
		public string Host;

		public void InitModel()
		{
			var settings = Model.Impl.GameSettings.GetGameSettings();
			// The inspector Host replaces the host held in the stored game settings before the
			// game starts with them.
			settings.ChangeHost(Host);
			Main.Game.StartGame(settings);
		}
	}
}
