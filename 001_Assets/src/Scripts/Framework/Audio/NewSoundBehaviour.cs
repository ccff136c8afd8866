namespace NorleTia.Audio
{
    /// <summary>
    /// Варианты поведения при воспроизведении нового звука на занятом/остановленном канале.
    /// </summary>
    public enum NewSoundBehaviour
    {
        /// <summary>
        /// Value 0, so an unset field reads as Undefined rather than any real behaviour.
        /// </summary>
        Undefined,

        /// <summary>
        /// Прерывает все другие проигрываемые звуки.
        /// </summary>
        InterruptAllOthers,

        /// <summary>
        /// Прерывает только звуки, идентичные проигрываемому.
        /// </summary>
        InterruptOnlyTheSameSounds,

        /// <summary>
        /// Проигрывает новый звук одновременно с уже проигрывающимися.
        /// </summary>
        PlayParallel
    }
}
