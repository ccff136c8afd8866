/*
 * Turns a button description into an on/off toggle. Each click flips isEnabled, relabels the
 * button as "label: TRUE" or "label: FALSE", then raises OnChanged. The label is computed before
 * the button is created, so the first text already reflects startState.
 */
using System;
using UnityEngine;

namespace DebugView
{
    public class DVSwitchButton
    {
        public bool isEnabled { get; private set; }
        public event Action OnChanged;

        private readonly string _label;
        private DVButtonInfo _button;
        public DVButtonInfo button => _button;

        public DVSwitchButton(Color textColor, string label, bool startState)
        {
            _label = label;
            isEnabled = startState;
            _button = new DVButtonInfo(currentText, textColor, OnClick);
        }

        void OnClick()
        {
            isEnabled = !isEnabled;
            _button.SetText(currentText);
            OnChanged.Fire();
        }

        string currentText
        {
            get
            {
                var stateText = isEnabled ? "TRUE" : "FALSE";
                return string.Format("{0}: {1}", _label, stateText);
            }
        }
    }
}
