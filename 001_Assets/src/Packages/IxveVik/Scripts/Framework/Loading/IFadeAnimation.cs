/*
 * Fade controls FadeIn, FadeOut and Terminate, with one event for each fade direction.
 */
using System;

namespace NorleTia.Loading
{
    public interface IFadeAnimation
    {
        event Action OnFadeOut;
        event Action OnFadeIn;
        
        void FadeIn();
        void FadeOut();
        void Terminate();
    }
}
