/*
 * Switches one PVE opponent button between three looks: not selected, selected and defeated. Each
 * look is a set of GameObjects plus the grayscale helper and the toggle. Setup(data) chooses the
 * look, with defeated taking priority over selected, and Setup(State) applies it. The inspector
 * buttons apply a look directly without touching _data.
 */
using System.Collections.Generic;
using NorleTia;
using System.Linq;
using Model;
using UnityEngine;

namespace UI.Lobby.PVE.ButtonElement
{
    public class PVEButtonStateController : PVEOpponentButton
    {
	    enum State
	    {
		    NotSelected = 0,
		    Selected = 1,
		    Defeated = 2
	    }

        [SerializeField] protected UnityEngine.GameObject[] _defeated;
        [SerializeField] protected ColoredAndGrayscaleHelper _grayscaleHelper;
        [SerializeField] protected UnityEngine.GameObject[] _notSelected;

        [SerializeField] protected UnityEngine.GameObject[] _selected;

        [SerializeField] protected UIToggle _uiToggle;
        private PVEOpponentButtonData _data;

        [InspectorButton]
        public void SetSelected()
        {
            Setup(State.Selected);
        }

        [InspectorButton]
        public void SetNotSelected()
        {
            Setup(State.NotSelected);
        }

        [InspectorButton]
        public void SetDefeated()
        {
            Setup(State.Defeated);
        }


        public override void Setup(PVEOpponentButtonData data)
        {
            _data = data;
            // A defeated opponent stays Defeated even when it is the current one; selection
            // matters only for undefeated opponents.
            State state = data.opponent.isDefeated ? State.Defeated : State.NotSelected;
            
            if (state == State.NotSelected && data.selected)
            {
                state = State.Selected;
            }

            Setup(state);
        }

        public void OnToggle()
        {
            // Acts only when the toggle turns on; it uses the _data stored by Setup(data).
            if (_uiToggle.value)
            {
                _data.controller.SetCurrentOpponent(_data.opponent);
            }
        }

        void Setup(State state)
        {
            switch (state)
            {
                case State.Selected:
                    // Except keeps any object shared with the chosen set from being switched off.
                    // For example, an object listed in both _selected and _notSelected stays
                    // active in either look.
                    _notSelected
                        .Concat(_defeated)
                        .Except(_selected)
                        .ForEach(x => x.SetActive(false));
                    _selected.ForEach(x => x.SetActive(true));
                    break;

                case State.Defeated:
                    _notSelected
                        .Concat(_selected)
                        .Except(_defeated)
                        .ForEach(x => x.SetActive(false));
                    _defeated.ForEach(x => x.SetActive(true));
                    break;

                case State.NotSelected:
                    _defeated
                        .Concat(_selected)
                        .Except(_notSelected)
                        .ForEach(x => x.SetActive(false));
                    _notSelected.ForEach(x => x.SetActive(true));
                    break;
            }

            _grayscaleHelper.Setup(state == State.Defeated, false);
            _uiToggle.Set(state == State.Selected, true);
        }
    }
}
