/*
 * Creates a UIRombusCrop for the serialized sprite in Awake and disposes it on destroy, removing
 * the post-fill hook.
 */
using UnityEngine;

public class UIRombusCropBehaviour : MonoBehaviour {
  [SerializeField]
  protected UIBasicSprite _sprite;

  UIRombusCrop _crop;

  void Awake() {
    _crop = new UIRombusCrop(_sprite);
  }

  void OnDestroy() {
    if (_crop != null) {
      _crop.Dispose();
      _crop = null;
    }
  }
}
