/*
 * Runs the debug canvas, a lazily created singleton that shows a stack of menus in a scroll view
 * plus a separate set of in-game elements. A menu is a list of element descriptions: PushMenu
 * stacks one, and UpdateView rebuilds the scroll content from the top list by instantiating each
 * description's prefab and calling Init on it. Menus above the root get a back button that pops to
 * the previous menu. In-game elements are mapped from description to live element, so each can be
 * removed on its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DebugView
{
    /// <summary>
    /// DebugView Main Canvas
    /// </summary>
    public class DVMainCanvas : BaseSingletonBehaviour<DVMainCanvas>
    {
        public static DVMainCanvas instance
        {
            get
            {
                // Creates the canvas from its Resources prefab only when none exists and the
                // singleton is not flagged as destroyed, so reading instance after teardown does
                // not respawn it.
                if (GetInstance() == null && !IsDestroyed())
                {
                    string prefabPath = DVResources.DVMainCanvasPath;
                    GameObject prefab = Resources.Load<GameObject>(prefabPath);
                    var _ = prefab.GetComponent<DVMainCanvas>();
                    DebugUtils.Assert(_ != null, "[DVMainCanvas] invalid resource prefab: " + prefabPath);
                    GameObject go = UnityEngine.Object.Instantiate(prefab);
                    go.hideFlags = HideFlags.NotEditable;
                    go.name = prefabPath;
                }

                return GetInstance();
            }
        }

        public ScrollRect scrollView;
        public GameObject inGameView;

        public event Action OnShow;
        public event Action OnHide;

        /// <summary>
        /// The top entry is the menu on screen; the bottom one is the root, which Reset and PopMenu
        /// never remove.
        /// </summary>
        private Stack<IList<DVBaseElementInfo>> mMenuView;
        private DVButtonInfo mBackButtonInfo;
        private Dictionary<DVBaseElementInfo, DVBaseElement> mInGameElements;

        #region Common

        protected override void init()
        {
            mInGameElements = new Dictionary<DVBaseElementInfo, DVBaseElement>();
            mMenuView = new Stack<IList<DVBaseElementInfo>>();
            mBackButtonInfo = new DVButtonInfo("<<<<<<<", Color.black, PopMenu);
        }

        public void AddInGameElement(DVBaseElementInfo info)
        {
            if (mInGameElements.ContainsKey(info))
            {
                throw new Exception("[DVMainCanvas] already has element for info");
            }

            DVBaseElement element = inGameView.AddChild<DVBaseElement>(info.GetPrefab(), false, false);
            element.Init(info);
            mInGameElements.Add(info, element);
        }

        public void RemoveInGameElement(DVBaseElementInfo info)
        {
            if (mInGameElements.TryGetValue(info, out DVBaseElement element))
            {
                Destroy(element.gameObject);
                mInGameElements.Remove(info);
            }
            else
            {
                throw new Exception("[DVMainCanvas] can't find element for info");
            }
        }

        public void PushMenu(IList<DVBaseElementInfo> menuList)
        {
            // Only menus pushed above the root get the back button at index 0, and the caller's
            // list is copied rather than changed: a 3-item menu is stored as a 4-entry array.
            if (mMenuView.Count > 0)
            {
                var newMenu = new DVBaseElementInfo[menuList.Count + 1];
                newMenu[0] = mBackButtonInfo;
                menuList.CopyTo(newMenu, 1); // start from 1
                menuList = newMenu;
            }

            mMenuView.Push(menuList);
            UpdateView();
        }

        public void UpdateView()
        {
            // With no menu pushed, the scroll content is left as it is.
            if (mMenuView.Count <= 0)
            {
                return;
            }

            var contentGameObject = scrollView.content.gameObject;
            // Old children are cleared first, so each rebuild shows exactly the top menu's
            // elements.
            contentGameObject.ClearChildren();
            var menuList = mMenuView.Peek();
            foreach (var info in menuList)
            {
                var element = contentGameObject.AddChild<DVBaseElement>(info.GetPrefab(), false, false);
                element.Init(info);
            }
        }

        public void Reset()
        {
            while (mMenuView.Count > 1)
            {
                mMenuView.Pop();
            }

            UpdateView();
        }

        void PopMenu()
        {
            // The root menu cannot be popped, so a menu stays on screen once one has been pushed.
            if (mMenuView.Count < 2)
            {
                Debug.LogError("[DVMainCanvas] nothing to pop!");
                return;
            }

            mMenuView.Pop();
            UpdateView();
        }

        #endregion Common

        #region UI Event

        public void OnClickShow()
        {
            OnShow.Fire();
        }

        public void OnClickHide()
        {
            OnHide.Fire();
        }

        #endregion UI Event
    }

    public static class DVResources
    {
        public static string DVMainCanvasPath = "DVMainCanvas";
        public static string DVButtonPath = "DVButton";
        public static string DVTextAreaPath = "DVTextArea";
        public static string DVInputFieldPath = "DVInputField";
    }
}
