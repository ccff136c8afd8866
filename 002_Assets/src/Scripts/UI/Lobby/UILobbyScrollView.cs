using UnityEngine;

namespace UI.Lobby
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(UIPanel))]
    public class UILobbyScrollView : UIScrollView
    {
        //Переопределяем метод чтобы дожидаться окончания SpringPanel анимации перед установкой drag amount.
        public override void SetDragAmount(float x, float y, bool updateScrollbars)
        {
            var springPanel = GetComponent<SpringPanel>();

            // Requests arriving while the spring is running are dropped, not queued.
            if (springPanel != null && springPanel.enabled)
                return;

            base.SetDragAmount(x, y, updateScrollbars);
        }
    }
}
