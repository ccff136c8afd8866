/*
 * Loads a unit image by graphics code into this object through the factory. Once loaded, it
 * applies this object's layer, an optional depth override and the grayscale setting. A repeat call
 * with the same code is skipped while the earlier image still exists. The cached code is set
 * before loading finishes and cleared on failure, so a later call retries.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Components
{
    [RequireComponent(typeof(ColoredAndGrayscaleHelper))]
    public class UnitAvatarController : MonoBehaviour
    {
        [SerializeField]
        protected UnitFactory _factory;
        [SerializeField]
        protected int _overrideDepth;
        
        private string _cachedCode;
        private ColoredAndGrayscaleHelper _coloredAndGrayscaleHelper;
        private UnitCardBack _image;
        private bool _isGrayScaled;

        public void Setup(string graphics, bool grayscale = false)
        {
            _isGrayScaled = grayscale;
            _coloredAndGrayscaleHelper = GetComponent<ColoredAndGrayscaleHelper>();
            // Returns early only when the code matches and the image component and its sprite
            // still exist.
            if (_cachedCode == graphics&& _image && _image.isValid)
            {               
                return;
            }
            
            _factory.CreateImage(transform, graphics, gameObject, graphics, OnCreated, () => OnImageCreateError(graphics));
            // Recorded before the load completes, so a second call with the same code before
            // OnCreated still goes to the factory, because _image isn't set yet.
            _cachedCode = graphics;
        }

        private void OnImageCreateError(string cardInfo)
        {
            _cachedCode = null;
            NorleTia.Log.Trace("[UnitAvatarController] Failed to create: {0}",cardInfo);
        }

        private void OnCreated(string cardInfo, UnitCardBack image)
        {            
            _image = image;           
            NGUITools.SetChildLayer(transform,gameObject.layer);
            // 0 means keep the depth the factory gave the image.
            if (_overrideDepth!=0)
                image.SetDepth(_overrideDepth);
            // Grayscale uses the flag from the latest Setup call at the moment loading finishes.
            _coloredAndGrayscaleHelper.Setup(_isGrayScaled, true);
        }
    }
}
