/*
 * Component pairing a particle system with a render-queue sorter, so particles are tinted and
 * sorted relative to a given widget.
 */
namespace M3.Components {
using UnityEngine;

public class GemDisappearParticleSystem : MonoBehaviour {
    public UI.UISortWidgetInRenderQueue Sorting;
    public ParticleSystem ParticleSystem;

    #region Methods

    public void Setup(UIWidget w, Color psColor) {
        Sorting.SetWidget(w);
        var main = ParticleSystem.main;
        main.startColor = new ParticleSystem.MinMaxGradient(psColor);
    }

    #endregion
}
}
