/*
 * Lends particle systems of a given color to a disappearing element and takes them back. It also
 * pends and plays cleanup animations.
 */
using M3.Animations;
using UnityEngine;

namespace M3.Components
{
    public interface IElementDisappearContext
    {
        GemDisappearParticleSystem AllocateParticleSystem(Color psColor);

        void FreeParticleSystem(GemDisappearParticleSystem ps);

        void PendAndPlayCleanupActions(IAnimation anim);
    }
}
