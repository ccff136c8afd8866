/*
 * Shows an in-game message box that asks the player to allow notifications and keeps the answer in
 * PlayerPrefs. AskPermission does nothing when the token service is unavailable, a token already
 * exists, the tutorial is running, or the stored status is NoNeedToAskMore. Accept and decline
 * both set that status so the box is not shown again, and only accept calls
 * NotificationToken.AskForPermissions. The timeout callback stores OneTimeAsked, which passes the
 * same check as NotAskedYet, so a later call shows the box again.
 */
using System;
using System.Diagnostics;
using NorleTia.Notifications;
using Main;
using UnityEngine;

namespace Notifications
{
    public static class AskPermisionOnApple
    {
        private enum PermisionStatus
        {
            NotAskedYet,
            OneTimeAsked,
            NoNeedToAskMore
        }

        private const string IOS_PERMISSION_ASKED_COUNT_KEY = "NorleTia.Notifications.iOSPermissionAskedStatus";

        /// <summary>
        /// Stored as an int under the key above; an unset key reads as NotAskedYet.
        /// </summary>
        private static PermisionStatus status
        {
            get { return (PermisionStatus) PlayerPrefs.GetInt(IOS_PERMISSION_ASKED_COUNT_KEY, (int)PermisionStatus.NotAskedYet); }
            set { PlayerPrefs.SetInt(IOS_PERMISSION_ASKED_COUNT_KEY, (int) value); }
        }

        /// <summary>
        /// With the Conditional attribute, calls to this method are compiled out of any build where
        /// UNITY_IOS is not defined.
        /// </summary>
        [Conditional("UNITY_IOS")]
        public static void AskPermission()
        {
            if (NotificationToken.isAvailable == false) return;

            if (NotificationToken.token.IsNullOrEmpty() == false) return;

            if (Game.GetModel().tutorialSystem.isTutorialRunning) return;

            if (status == PermisionStatus.NoNeedToAskMore)
                return;

            var decline = new System.Action(() =>
            {
                status = PermisionStatus.NoNeedToAskMore;
            });
            var accept = new System.Action(() =>
            {
                status = PermisionStatus.NoNeedToAskMore;
                NotificationToken.AskForPermissions();
            });
            var timeout = new System.Action(() =>
            {
                status = PermisionStatus.OneTimeAsked;
            });

            var buttonInfos = new System.Collections.Generic.List<UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonInfo>()
            {

                new UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonInfo
                {
                    customButtonTitle = Locale.GetText("ET_NFACC_ACCEPT"),
                    onPressButton = accept,
                    type = UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonType.CustomGreen
                },
                new UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonInfo
                { 
                    customButtonTitle = Locale.GetText("ET_NFACC_DECLINE"),
                    onPressButton = decline,
                    type = UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonType.CustomRed
                }
                
            };

            UI.Windows.Match3.Wnd.MessageBox.WndMessageBox.ShowMessage(Locale.GetText("ET_NFACC_MESSAGE"), buttonInfos.ToArray(), 
                timeout, true);
        }
    }
}
