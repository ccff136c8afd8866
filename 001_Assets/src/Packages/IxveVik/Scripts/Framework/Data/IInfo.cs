/*
 * Object that writes its state into an info storage and reads it back from one.
 */
namespace NorleTia.Data
{
    public interface IInfo
    {
        void Store(IInfoStorage storage);
        void Restore(IInfoStorage storage);
    }
}
