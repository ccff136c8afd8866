/*
 * Settings for one message box, read by WndMessageBox when the window is shown. The full
 * constructor takes explicit buttons and flags. The short one always supplies a single Ok button
 * with no action, leaving the close button hidden and the veto off. It reports the message box
 * window type, is urgent, and is not single.
 */
using System;
using NorleTia.WinSystem;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.MessageBox
{
    [Serializable]
    public class WinMessageBoxInfo: BaseWindowInfo
    {
        public readonly string message;
        public readonly bool showCloseButton;
        /// <summary>
        /// Writable, unlike the other fields, because WndMessageBox sets it to null after a button
        /// press.
        /// </summary>
        public Action onClose;
        public readonly bool closeByBackVeto;
        public readonly MessageBoxButtonInfo[] buttonsInfo;



        public WinMessageBoxInfo(string message, MessageBoxButtonInfo[] buttons, Action onClose=null, bool showCloseButton=false, bool closeByBackVeto=false)
        {
            this.message = message;
            this.closeByBackVeto = closeByBackVeto;
            this.buttonsInfo = buttons;
            this.showCloseButton = showCloseButton;

            if(onClose!=null)
            {
                this.onClose = onClose;
            }
        }

        public WinMessageBoxInfo(string message, Action onClose=null)
        {
            this.message = message;
            if(onClose!=null)
            {
                this.onClose = onClose;
            }            

            // Used by the ShowMessage overloads that take no button list.
            buttonsInfo=new[]{ new MessageBoxButtonInfo{type=MessageBoxButtonType.Ok} };
        }

        public override WindowType windowType
        {
            get
            {
                return (M3WindowType)EWindowType.MessageBox;
            }
        }

        public override bool isUrgent
        {
            get
            {
                return true;
            }
        }

        protected override bool isSingle
        {
            get
            {
                return false;
            }
        }
    }

    
}
