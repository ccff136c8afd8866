/*
 * A loading controller that never reports loading; event subscriptions are discarded.
 */
using System;

namespace UI.Windows.Loading
{
    public class DummyLoadingController : IWindowLoadingController
    {
        public event Action OnStateChanged { add { } remove { } }
        public bool isLoadingInProgress { get { return false; } }
    }
}
