/*
 * Fades audio channel volume with DOTween. Every tween is tagged with its channel as the id, so
 * each new fade first kills whatever that channel was doing, and one DOTween.Kill stops all of its
 * tweens.
 */
using DG.Tweening;

namespace NorleTia.Audio
{
    public static class ChannelMuteExtention
    {
        #region Kill tweens
        public static void KillAllTween(this IChannel c)
        {
            DOTween.Kill(c);
        }
        #endregion
        #region Mute & Unmute
        public static void Mute(this IChannel c, float fadeDuration)
        {
            c.FadeToVolume(fadeDuration, c.settings.muteVolume);
        }

        public static void Unmute(this IChannel c, float fadeDuration)
        {
            c.FadeToVolume(fadeDuration, c.settings.normalVolume);
        }

        public static void FadeToVolume(this IChannel c, float fadeDuration, float volume)
        {
            // Killing without completing also cancels any pause or stop still pending from
            // FadeOutAndPause or FadeOutAndStop.
            DOTween.Kill(c);
            c.CreateFadeTweener(volume, fadeDuration);
        }

        public static void FadeOutAndPause(this IChannel c, float fadeDuration)
        {
            DOTween.Kill(c);
            var t = c.CreateFadeTweener(c.settings.muteVolume, fadeDuration);
            t.OnComplete(c.Pause);
        }

        public static void FadeOutAndStop(this IChannel c, float fadeDuration)
        {
            DOTween.Kill(c);
            var t = c.CreateFadeTweener(c.settings.muteVolume, fadeDuration);
            t.OnComplete(c.Stop);
        }

        public static void MuteForTheTime(this IChannel c, float muteTime)
        {
            DOTween.Kill(c);
            // Both tweens are created together: the mute fade starts at once and the unmute fade
            // waits muteTime. With defaultFadeTime 0.5 and muteTime 2, the volume falls from 0 to
            // 0.5 s and rises from 2 to 2.5 s.
            c.CreateFadeTweener(c.settings.muteVolume, c.settings.defaultFadeTime);
            var t = c.CreateFadeTweener(c.settings.normalVolume, c.settings.defaultFadeTime);
            t.SetDelay(muteTime);
        }

        static Tweener CreateFadeTweener(this IChannel c, float to, float fadeTime)
        {
            // A zero or negative duration falls back to defaultFadeTime, so the volume never jumps
            // at once here.
            if (fadeTime <= 0)
                fadeTime = c.settings.defaultFadeTime;

            var t = DOTween.To(() => c.volume, value => c.volume = value, to, fadeTime);
            t.SetEase(Ease.Linear);
            t.SetId(c);
            return t;
        }
        #endregion
    }
}
