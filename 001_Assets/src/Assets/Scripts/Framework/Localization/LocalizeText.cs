/*
 * Base component that shows the text for Key on a text view supplied by a subclass. It resolves
 * the text in Start and again on every Locale.OnLocaleSwitch, until OnDestroy unsubscribes.
 */
using UnityEngine;
using System;

namespace NorleTia.Text
{
	public abstract class LocalizeLabelComponent : MonoBehaviour
	{
		public enum ESizeChange
		{
			None,
			ToUpper,
			ToLower
		}

		public string Key;

		public LocalizeLabelComponent.ESizeChange SizeChangeMode;

		private ITextView _label;

		protected abstract ITextView GetTextView();

		private void Start()
		{
			if(_label == null)
			{
				_label = GetTextView();
			}

			Locale.OnLocaleSwitch += UpdateText;

			UpdateText();
		}

		private void OnDestroy()
		{
			Locale.OnLocaleSwitch -= UpdateText;
		}

		public void ShowText(string text)
		{
			if(this.SizeChangeMode == ESizeChange.ToUpper)
				text = text.ToUpper();
			if(this.SizeChangeMode == ESizeChange.ToLower)
				text = text.ToLower();
			this.SetText(text);
		}

		public void SetKey(string key)
		{
			Key = key;
			UpdateText();
		}

		private void SetText(string text)
		{
			if(_label == null)
			{
				_label = GetTextView();
			}
			if(_label != null)
				_label.text = text;
		}
		
		private void UpdateText()
		{
			if(Locale.currentLocale != null)
			{
				string text = string.Empty;
				if(!Key.IsEmptyOrZero()){
					text = Locale.currentLocale.GetText(Key);
					// The single-argument GetText returns the key itself when it is missing, so a
					// translation identical to its key is also reported as not found; the marker
					// text bypasses case conversion.
					if(text == Key){
						text = "Key NotFound: "+text;
						Log.Error(text);
						SetText(text);
						return;
					}
					ShowText(text);
				}
			}
		}
	}
}
