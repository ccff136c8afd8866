/*
 * Window stack entry that knows its window type and creates its window info.
 */
namespace NorleTia.WinSystem.WindowStack
{
    public interface IWinStackInfo
    {
        WindowType windowType { get; }
        BaseWindowInfo CreateInfo();
    }
}
