/*
 * Shows a message box built from a WinMessageBoxInfo: message text, a set of prefab buttons
 * matched to the info's entries by type, an optional close button, and a veto on closing by back
 * or background tap. The static helpers build an info and hand it to WinManager, which later calls
 * onShow with it. onShow keeps the info in _info, and TryClose, OnBackgroundTap, OnClose and the
 * button callbacks all read it afterwards. A press on a configured button runs its action and
 * clears onClose, so the close callback runs only when the box is closed some other way.
 */
using System;
using System.Linq;
using NorleTia;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.MessageBox
{
    [UsedImplicitly]
    public class WndMessageBox : Window
    {
        // @formatter:off

        [SerializeField] protected WndMessageBoxButton[] buttons;

        /// <summary>
        /// Activated or hidden from showCloseButton on every show.
        /// </summary>
        [SerializeField] protected GameObject closeButton;
		[SerializeField] protected UILabel message;
        [SerializeField] protected UIGrid buttonGrid;
        // @formatter:on

        private WinMessageBoxInfo _info;
		protected override EWindowType WindowType { get { return EWindowType.MessageBox; } }
		

        /// <summary>
        /// This overload has no veto parameter, so boxes opened through it can always be closed by
        /// back or background tap.
        /// </summary>
        public static void ShowMessage(string message, MessageBoxButtonInfo[] buttons, Action onClose = null, bool showCloseButton = false)
        {
            WinMessageBoxInfo info = new WinMessageBoxInfo(message, buttons, onClose, showCloseButton);
            Show(info);
        }

        public static void ShowLocalized(string localKey, 
            MessageBoxButtonInfo[] buttons, 
            Action onClose = null, bool showCloseButton = false, 
            bool closeByBackVeto=false)
        {
            // The key is localized here, while button titles are localized later inside
            // WndMessageBoxButton.SetTitle.
            WinMessageBoxInfo info = new WinMessageBoxInfo(Locale.GetText(localKey), buttons, onClose, showCloseButton, closeByBackVeto);
            WinManager.instance.ShowWindow(info);
        }       

        public static void ShowLocalized(string localeKey)
        {
            // Goes through the single-argument ShowMessage, so localized text that is null or
            // empty throws there.
            ShowMessage(Locale.GetText(localeKey));
        }

        public static void ShowMessage([NotNull] string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("Value cannot be null or empty.", "message");
            }
            // The two-argument constructor supplies one Ok button with no action.
            WinMessageBoxInfo info = new WinMessageBoxInfo(message, null);
            WinManager.instance.ShowWindow(info);
        }

        public static void ShowMessage([NotNull] string message, [NotNull] Action onClose)
        {
            // Both arguments are checked before any window is requested.
            if (onClose == null)
            {
                throw new ArgumentNullException("onClose");
            }
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("Value cannot be null or empty.", "message");
            }
            WinMessageBoxInfo info = new WinMessageBoxInfo(message, onClose);
            WinManager.instance.ShowWindow(info);
        }

        private static void Show(WinMessageBoxInfo info)
        {
            WinManager.instance.ShowWindow(info);
        }

        public static bool CloseMessageBox()
        {
            // Returns whatever CloseWindow reports for the message box window type.
            return WinManager.instance.CloseWindow((M3WindowType)EWindowType.MessageBox);
        }

        protected override void onShow(BaseWindowInfo info)
        {
            // Any info that is not a WinMessageBoxInfo throws here, before anything is drawn.
            _info = info as WinMessageBoxInfo;
            if (_info == null)
            {
                throw new NullReferenceException("messageBoxWindow info");
            }

            // A null message leaves the label's current text as it is.
            if (_info.message != null)
            {
                message.text = _info.message;
            }

            SetUpButtons();

            closeButton.SetActive(_info.showCloseButton);
            base.onShow(info);
        }

        public override void TryClose()
        {
            // With the veto set, a close request through TryClose is silently ignored.
            if (_info.closeByBackVeto)
            {
                return;
            }
            base.TryClose();
        }

        protected override void OnClose()
        {
            // Runs the caller's close callback; after a button press it has already been set to
            // null.
            _info.onClose.Fire();
            base.OnClose();
        }

        [UsedImplicitly]
        public void onClose()
        {
            Close();
        }

        [UsedImplicitly]
        public void OnBackgroundTap()
        {
            // Same veto as TryClose, applied to taps outside the box.
            if(_info.closeByBackVeto)
            {
                return;
            }
            Close();
        }

        private void SetUpButtons()
        {
            // With no button list, every button keeps whatever active state it already had.
            if (_info.buttonsInfo == null)
            {
                return;
            }

            for (var i = 0; i < buttons.Length; i++)
            {
                // Only the first entry of each type is used, and entries whose type has no prefab
                // button never show. For example, entries Ok and CustomGreen activate those two
                // buttons and hide all the others.
                var btnInfo = _info.buttonsInfo.FirstOrDefault(x => x.type == buttons[i].type);
                buttons[i].gameObject.SetActive(btnInfo != null);
                if (btnInfo != null)
                {
                    buttons[i].Set(() =>
                    {
                        btnInfo.onPressButton.Fire();
                        // Cleared after the action runs, so the Close below does not also fire the
                        // caller's onClose.
                        _info.onClose = null;
                        // Entries with disableCloseWindowAfterAct leave the window open; the
                        // update prompt relies on this.
                        if(!btnInfo.disableCloseWindowAfterAct)
                        {
                            Close();
                        }                        
                    });

                    // The title is treated as a locale key by SetTitle; without one, the prefab's
                    // own label stays.
                    if (btnInfo.customButtonTitle != null)
                    {
                        buttons[i].SetTitle(btnInfo.customButtonTitle);
                    }
                }
            }
            // Re-lays out the grid after buttons have been shown or hidden.
            buttonGrid.Reposition();
        }
    }
}
