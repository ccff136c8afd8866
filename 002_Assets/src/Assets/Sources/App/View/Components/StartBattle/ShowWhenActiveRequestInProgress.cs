/*
 * Shows or hides one GameObject each frame, based on the battle request state. With show set, it
 * is visible while a request is pending but has no battle info yet. With show cleared, it is
 * visible only while no request exists.
 */
using JetBrains.Annotations;
using UnityEngine;
using Model;

namespace Components.StartBattleScene
{
	public class ShowWhenActiveRequestInProgress : MonoBehaviour
	{
		public GameObject controlledGameObject;
		public GameModelProvider modelProvider;
		public bool show;

		[UsedImplicitly]
		void Update()
		{
			var model = modelProvider.GetModel();
			bool isInProgress = model.activeBattleRequest != null;
			// Example: show true with a request gives true, show false with a request gives false,
			// and show false without a request gives true.
			var parentVisible = (isInProgress == show);

			// Once the request carries battle info the wait is over, so the show-while-waiting
			// case hides again.
			if (show && parentVisible && model.activeBattleRequest != null && model.activeBattleRequest.activeBattleInfo != null)
			{
				parentVisible = false;
			}

			controlledGameObject.SetActive(parentVisible);
		}
	}
}
