/*
 * Forwards a Back request to the game model's view controller once the model is available.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace UI
{
    public class SwitchGameViewsHelper : MonoBehaviour
    {
        public global::Components.GameModelProvider modelProvider;

        private Model.IGameModel _model;

        protected IEnumerator Start()
        {
            yield return modelProvider.WaitForInitialization();
            _model = modelProvider.GetModel();
        }

        [UsedImplicitly]
        public void Back()
        {
            // Calls made before Start has obtained the model are silently ignored.
            if (_model != null)
            {
                _model.viewController.Back();
            }
        }
    }
}
