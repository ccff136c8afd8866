/*
 * Watches the news system for an app-update notice and, once one appears, shuts the running game
 * down and shows a message box whose only button opens a store link. Start waits one frame at a
 * time until the model exists, then subscribes to news updates and checks once straight away. A
 * notice of type Must yields a box with no close button that ignores back and background taps. The
 * static defaultUrl is set from the options settings just before the box is shown, so the button
 * handler can fall back to it when the notice has no link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorleTia;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model;
using Model.News;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.MandatoryUpdate
{
    [UsedImplicitly]
    public class MandatoryUpdateController : MonoBehaviour
    {
        private IGameModel _model;

        private static string defaultUrl;

        public MandatoryUpdateController()
        {
        }

        private static WinMessageBoxInfo CreateMessageBoxInfo([NotNull] INews newsAboutUpdate)
        {
            // Must updates get a veto on back and background closing, and the close button below
            // is hidden as well, so the box cannot be dismissed.
            bool closeByBackVeto = newsAboutUpdate.appUpdateType == UpdateType.Must;

            string message = newsAboutUpdate.message;
            var buttonType = new[]
            {
                new MessageBoxButtonInfo
                {
                    customButtonTitle = Locale.GetText("ET_UPDATE"),
                    onPressButton = () => OnUpdatePressed(newsAboutUpdate),
                    type = MessageBoxButtonType.CustomGreen,
                    disableCloseWindowAfterAct = true
                }
            };

            bool showCloseButton = !closeByBackVeto;
            // No onClose callback is passed; closing is governed only by the two flags.
            return new WinMessageBoxInfo(message, buttonType, null, showCloseButton, closeByBackVeto);
        }

        private static void OnUpdatePressed([NotNull] INews newsAboutUpdate)
        {
            string url = newsAboutUpdate.urlToFollow;
            // A notice with a null or empty link falls back to the market URL captured in
            // ShowNewsAboutUpdate.
            if (url.IsNullOrEmpty())
            {
                url = defaultUrl;
            }
            Application.OpenURL(url);
        }

        private static void ShowNewsAboutUpdate([NotNull] INews newsAboutUpdate)
        {
            // Must be read before ShutdownAllSystems runs, while the model is still reachable
            // through Main.Game.
            defaultUrl = Main.Game.GetModel().optionsMenuSettings.GetMarketUrl();
            ShutdownAllSystems();
            WinManager.instance.ShowWindow(CreateMessageBoxInfo(newsAboutUpdate));  
        }

        private static void ShutdownAllSystems()
        {
            NorleTia.Log.Trace("[MandatoryUpdate]: ShutdownAllSystems");
            // Destroys every ConnectionIndicator found in the scene before the game shuts down.
            GameObject.FindObjectsOfType<UI.Permanent.ConnectionIndicator>().ForEach(GameObject.Destroy);
            SingletonBehaviour<Networking.PingService>.instance.Reset();
            Main.Game.Shutdown();
        }

        protected IEnumerator Start()
        {
            // GetModelUnsafe is polled once per frame, and GetModel is only called after it has
            // returned a model.
            while (Main.Game.GetModelUnsafe() == null)
            {
                yield return null;
            }
            _model = Main.Game.GetModel();
            InitializeMessageBox();           
        }

        private void InitializeMessageBox()
        {
            // Subscribing first and then calling the handler directly covers both a notice that
            // already exists and one that arrives later.
            _model.newsSystem.OnNewsUpdated+=OnNewsUpdated;
            OnNewsUpdated();
        }
        
        private void OnNewsUpdated()
        {
            var newsAboutUpdate=_model.newsSystem.newsAboutUpdate;
            // With no notice the handler does nothing, and it runs again on the next news update.
            if(newsAboutUpdate==null)
            {
                return;
            }
            ShowNewsAboutUpdate(newsAboutUpdate);
        }
    }
}
