/*
 * The audio channels that AudioContainer groups its clips by.
 */
namespace Audio
{
    public enum EAudioChannel
    {
        Background,
        Event,
        EventOptional
    }
}
