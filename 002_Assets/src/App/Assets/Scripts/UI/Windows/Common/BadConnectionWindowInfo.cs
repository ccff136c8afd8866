/*
 * Carries the PingService that BadConnectionWindow listens to, and marks that window as urgent and
 * single for the window system.
 */
using NorleTia.WinSystem;
using Networking;
using UI.Windows.Match3;

namespace UI.Windows.Common
{
    public class BadConnectionWindowInfo : BaseWindowInfo
    {
        public readonly PingService pingService;
        public BadConnectionWindowInfo(PingService pingService)
        {
            this.pingService = pingService;
        }
        
        public override WindowType windowType => (M3WindowType)EWindowType.BadConnection;
        public override bool isUrgent => true;
        protected override bool isSingle => true;
    }
}
