/*
 * Text element of the debug view and its descriptions. DVTextAreaInfo holds font size, colour and
 * text, and raises OnTextUpdated when the text changes. DVTextArea subscribes in Init, copies the
 * text into its Text component on each event and unsubscribes in Clear. DVTextAreaMaxLinesInfo
 * keeps only the newest lines and builds the text from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DebugView
{
    [RequireComponent(typeof(Text))]
    public class DVTextArea : DVBaseElement
    {
        private DVTextAreaInfo mInfo;
        private Text mText;

        public override void Init(DVBaseElementInfo info)
        {
            mText = GetComponent<Text>();
            // An element binds to one info at a time; Clear must run before it is initialised
            // again.
            DebugUtils.Assert(mInfo == null);
            mInfo = info as DVTextAreaInfo;
            mInfo.OnTextUpdated += OnTextUpdated;
            mText.fontSize = mInfo.fontSize;
            mText.color = mInfo.textColor;
            // Pulls the current text immediately, since the info may already hold text set before
            // this element existed.
            OnTextUpdated();
        }

        protected override void Clear()
        {
            if (mInfo != null)
            {
                mInfo.OnTextUpdated -= OnTextUpdated;
                mInfo = null;
            }
        }

        private void OnTextUpdated()
        {
            mText.text = mInfo.text;
        }
    }

    public class DVTextAreaInfo : DVBaseElementInfo
    {
        public readonly int fontSize;
        public readonly Color textColor;

        protected string mText;

        public DVTextAreaInfo(int fontSize, Color textColor)
        {
            this.fontSize = fontSize;
            this.textColor = textColor;
        }

        public event Action OnTextUpdated;

        public virtual string text
        {
            get { return mText; }
            set
            {
                // Assigning an equal string raises no event.
                if (mText != value)
                {
                    mText = value;
                    OnTextUpdated.Fire();
                }
            }
        }

        /// <summary>
        /// Lets subclasses that write mText directly raise the event without the equality check.
        /// </summary>
        protected void CallTextUpdated()
        {
            OnTextUpdated.Fire();
        }

        protected override string GetResourcePrefabPath()
        {
            return DVResources.DVTextAreaPath;
        }
    }

    public class DVTextAreaMaxLinesInfo : DVTextAreaInfo
    {
        private readonly int mMaxLines;
        private Queue<string> mLines;
        private System.Text.StringBuilder mSB;

        public DVTextAreaMaxLinesInfo(int fontSize, Color textColor, int maxLines) : base(fontSize, textColor)
        {
            mMaxLines = maxLines;
            mLines = new Queue<string>();
            mSB = new System.Text.StringBuilder();
        }

        /// <summary>
        /// Only the setter is overridden; the inherited getter still returns mText, which
        /// UpdateText keeps current.
        /// </summary>
        public override string text
        {
            set
            {
                throw new Exception("[DVTextAreaMaxLinesInfo] use AddLine and ClearText function");
            }
        }

        public void AddLine(string line)
        {
            mLines.Enqueue(line);
            if (mLines.Count > mMaxLines)
            {
                mLines.Dequeue();
            }

            UpdateText();
        }

        public void ClearText()
        {
            mLines.Clear();
            UpdateText();
        }

        private void UpdateText()
        {
            mSB.Length = 0;
            foreach (var line in mLines)
            {
                mSB.AppendLine(line);
            }

            // AppendLine ends every line with a newline, so a non-empty text has a trailing line
            // break.
            mText = mSB.ToString();
            CallTextUpdated();
        }
    }
}
