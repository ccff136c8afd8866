/*
 * Descriptor that opens the ChooseLocale window type, with the urgent and single flags both true.
 */
namespace UI.Windows.Match3.Wnd.ChooseLocale
{
    using NorleTia.WinSystem;

    public class WndChooseLocaleInfo : BaseWindowInfo
    {
        public override WindowType windowType => (M3WindowType)EWindowType.ChooseLocale;
        public override bool isUrgent => true;
        protected override bool isSingle => true;
    }
}
