/*
 * Tutorial condition that blocks starting while any of the given window types is opened or pending
 * in the WinManager singleton. With an empty list it always passes.
 */
using System.Linq;
using NorleTia.WinSystem;

namespace Tutorial.Base.Conditions
{
    public class ConflictsWithWindows : ITutorialCondition
    {
        private readonly WindowType[] _windowsThatBlocksRunTutorial;

        public ConflictsWithWindows(params WindowType[] windowsThatBlocksRunTutorial)
        {
            _windowsThatBlocksRunTutorial = windowsThatBlocksRunTutorial;
        }

        public bool canStarted
        {
            get
            {
                var wm = Singleton<WinManager>.instance;
                return !_windowsThatBlocksRunTutorial.Any(w => wm.IsWindowOpened(w) || wm.IsWindowPended(w));
            }
        }
    }
}
