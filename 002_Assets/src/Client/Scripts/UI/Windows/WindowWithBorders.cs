/*
 * Full-screen window that, before base initialization, creates a border view around the main
 * scroll view, gives it this window's layer, and moves the bottom close button under the border's
 * bottom parent.
 */
using Utils.Ngui;
using UnityEngine;


namespace UI.Windows
{
    public abstract class WindowWithBorders : Window
    {
        [SerializeField] protected UIScrollView _mainScrollView;

        [SerializeField] protected ScrollContentBorderView _borderViewPrefab;

        [SerializeField] protected Transform _bottomCloseButton;

        public override bool isWholeScreenWindow
        {
            get { return true; }
        }


        protected override void Init()
        {
            var newBorderView = transform.AddChildSimple(_borderViewPrefab, resetTransform: false);
            newBorderView.InitAndDisconnectBottom(_mainScrollView);
            newBorderView.transform.SetLayerRecursively(gameObject.layer);

            _bottomCloseButton.SetParent(newBorderView.bottomParent);

            // Base Init runs last, so its panel cache includes any panels in the new border view.
            base.Init();
        }
    }
}
