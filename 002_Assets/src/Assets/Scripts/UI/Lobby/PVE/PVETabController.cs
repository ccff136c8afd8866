/*
 * Feeds the PVE tab from the model's PVE system. Start waits for the model, subscribes to state
 * changes and renders once. Each update builds fresh tab data and a new PVERealController and
 * passes them to the element tree.
 */
using System.Collections;
using Components;
using JetBrains.Annotations;
using Model;
using UI.Lobby.PVE;
using UnityEngine;

namespace UI.Lobby.PVE
{
    public class PVETabController : MonoBehaviour
    {
        [SerializeField] protected GameModelProvider _modelProvider;

        [SerializeField] protected PVETabElement _elementsGroup;
        IPVESystem _pveSystem;
        IGameModel _model;

        protected IEnumerator Start()
        {
            // Unity's bool conversion is false for an unassigned provider, so the editor stops
            // here without subscribing.
            if (Application.isEditor && !_modelProvider)
                yield break;
            
            yield return _modelProvider.WaitForInitialization();
            _model = _modelProvider.GetModel();
            _pveSystem = _model.pveSystem;
            _pveSystem.OnStateChanged += UpdateElements;
            UpdateElements(_pveSystem);
        }

        public void OnDestroy()
        {
            if (_pveSystem != null)
            {
                _pveSystem.OnStateChanged -= UpdateElements;
            }
        }

        void UpdateElements(IPVESystem pveSystem)
        {
            // Updates from a missing or not-ready system are skipped, so elements never see an
            // incomplete state.
            if(pveSystem == null || !pveSystem.isReady)
                return;
            int arenaId = 0;
            // The arena stays 0 unless PVP is allowed, which hides the arena label.
            if (_model.profileController.profile.isPVPAllowed)
            {
                arenaId = _model.profileController.profile.arenaId;
            }
            
            _elementsGroup.Setup(new PVETabElementData(pveSystem.state, new PVERealController(_pveSystem), arenaId));
	    }
    }
}
