/*
 * Handle returned by the shared play calls; its only operation is Stop.
 */
namespace NorleTia.Audio
{
    public interface ISharedAudioSource
    {
        void Stop();
    }
}
