/*
 * Bank-side data holder whose only operation is Reset.
 */
namespace NorleTia.Bank
{
    public interface IDataContainer
    {
        void Reset();
    }
}
