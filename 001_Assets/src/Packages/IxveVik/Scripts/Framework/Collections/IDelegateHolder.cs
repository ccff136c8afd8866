/*
 * Holder of named listeners; it can drop one listener by name or all of them.
 */
namespace NorleTia.Collections
{
    public interface IDelegateHolder
    {
        void ClearAllListeners();
        void ClearListener(string name);
    }
}
