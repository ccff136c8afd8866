/*
 * Turns a BlurOptimized effect on the tagged camera on or off whenever the active window changes.
 * Blur is used only when the active window is a Window that is not whole-screen and asks for blur.
 * On activation the effect is looked up or added; on deactivation it is disabled and forgotten.
 */
using NorleTia;
using NorleTia.WinSystem;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace UI.Windows.Common
{
	public class WindowBackBlur : BaseWindowBackground
	{
		// Inspector API
		[SerializeField]
		protected int _blurDownsample;

		[SerializeField]
		protected int _blurIterations;

		[SerializeField]
		protected  Shader _blurShader;

		[SerializeField]
		protected float _blurSize;

		[SerializeField]
		protected string _cameraTag;

		// Fields
		private BlurOptimized _activeEffect;

		// Template methods
		protected override void UpdateVisibility( BaseWindow activeWindow )
		{
			var isNeedBlur = false;
			if( activeWindow != null )
			{
				var window = activeWindow as Window;
				if( window != null )
				{
					isNeedBlur = !window.isWholeScreenWindow && window.isNeedToUseBlur;
				}
			}

			if( isNeedBlur )
			{
				ActivateBlur();
			}
			else
			{
				DeactivateBlur();
			}
		}

		// Internal
		private void DeactivateBlur()
		{
			if( _activeEffect == null )
				return;

			_activeEffect.enabled = false;
			_activeEffect = null;
		}

		private void ActivateBlur()
		{
			if( _activeEffect == null )
			{
				// The lookup runs only when no effect is cached, so after each deactivation the
				// camera is found again by its tag.
				var go = GameObject.FindGameObjectWithTag( _cameraTag );
				if( go == null )
				{
					Log.WarningWitoutStack( "[WindowBackBlur] can't find camera game object by tag: " + _cameraTag );
					return;
				}

				_activeEffect = go.GetComponent<BlurOptimized>();
				// The inspector blur settings are applied only to a component added here; a
				// component already on the camera keeps its own values.
				if( _activeEffect == null )
				{
					_activeEffect                 = go.AddComponent<BlurOptimized>();
					_activeEffect.blurShader      = _blurShader;
					_activeEffect.downsample      = _blurDownsample;
					_activeEffect.blurIterations  = _blurIterations;
					_activeEffect.blurSize        = _blurSize;
				}
			}

			_activeEffect.enabled = true;
		}
	}
}
