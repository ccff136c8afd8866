/*
 * ScriptableObject asset holding external links for the options menu. OpenSupport picks a contact
 * link by the current locale, and GetMarketUrl builds a store link from the running app's
 * identifier.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[CreateAssetMenu(fileName = "OptionsMenuSettings", menuName = "M3/OptionsMenuSettings")]
public class OptionsMenuSettings : ScriptableObject
{
	public string faceBookGroupURL;
	public string faqURL;
	
	[SerializeField]
	protected string contactUsURL_RU;
	[SerializeField]
	protected string contactUsURL_EN;
	
	public void OpenSupport()
	{
		if (Locale.currentLocale == null) return;
		// Only the exact code "ru" selects the Russian link; any other locale gets the English
		// one.
		if (Locale.currentLocale.locale == "ru")
			Application.OpenURL(contactUsURL_RU);
		else
			Application.OpenURL(contactUsURL_EN);
	}

	private const string IOS_APP_ID = "YOUR_IOS_APP_ID";
	
	public string GetMarketUrl()
	{
	    return "market://details?id=" + Application.identifier;
	}
}
