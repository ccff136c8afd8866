/*
 * Shows a column of card hints that animate one after another on tap. InitHints builds one
 * CardHint per text. Each tap starts a chain that runs forward from the first hint when they are
 * hidden and backward from the last when they are shown, with each hint's completion event
 * starting the next one. The end of the chain flips _isShown.
 */
namespace UI.Windows.Match3.Wnd.CardCraft
{
    using System.Collections.Generic;
    using NorleTia;
    using JetBrains.Annotations;
    using UnityEngine;

    public class CardHintContainer : MonoBehaviour
    {
        [SerializeField]
        protected UIGrid _grid;

        [SerializeField]
        protected CardHint _cardHintPrefab;

        private bool _isShown;

        /// <summary>
        /// Index of the hint now animating, or null when no chain is running; taps are ignored
        /// while it has a value.
        /// </summary>
        private int? _currentHintAnimId;

        private List<CardHint> _hintViews;

        private List<string> _hints;

        public void InitHints(List<string> hints)
        {
            _hints = hints;

            int hintIndex = 0;

            _isShown = false;
            _hintViews = new List<CardHint>();
            GameObjectUtils.ClearChildren(_grid.gameObject);

            foreach (var hint in _hints)
            {
                var cardHint = GameObjectUtils.AddChildSimple(_grid.transform, _cardHintPrefab);
                cardHint.SetText(hint);
                cardHint.gameObject.name = hintIndex.ToString();
                _hintViews.Add(cardHint);
                hintIndex++;
            }

            _grid.Reposition();
        }

        [UsedImplicitly]
        public void TapHandler()
        {
            if (_hints != null
                && _hints.Count > 0
                && !_currentHintAnimId.HasValue)
            {
                _currentHintAnimId = _isShown
                    ? _hints.Count - 1
                    : 0;

                _hintViews[_currentHintAnimId.Value].OnAnimationComplete += PlayAnimation;
                _hintViews[_currentHintAnimId.Value].ActivateTrigger();
            }

            _grid.Reposition();
        }

        public void ResetAnimators()
        {
            // _hintViews is null until InitHints has run.
            _hintViews?.ForEach(x => x.Reset());
            _currentHintAnimId = null;
        }

        private void PlayAnimation()
        {
            if (!_currentHintAnimId.HasValue)
            {
                Log.ErrorWitoutStack("[CardHintContainer] Try play animation witout _currentHintAnimId");
                return;
            }

            // Unsubscribing before moving on keeps this hint from advancing the chain again on its
            // next animation.
            _hintViews[_currentHintAnimId.Value].OnAnimationComplete -= PlayAnimation;

            if (_isShown)
            {
                _currentHintAnimId--;
            }
            else
            {
                _currentHintAnimId++;
            }

            // Example with three hidden hints: indexes 0, 1 and 2 play, the step to 3 falls
            // outside, the id is cleared and _isShown becomes true; the next tap plays 2, 1, 0.
            if (_currentHintAnimId >= 0 && _currentHintAnimId < _hintViews.Count)
            {
                _hintViews[_currentHintAnimId.Value].OnAnimationComplete += PlayAnimation;
                _hintViews[_currentHintAnimId.Value].ActivateTrigger();
            }
            else
            {
                _currentHintAnimId = null;
                _isShown = !_isShown;
            }
        }
    }
}
