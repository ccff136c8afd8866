/*
 * Settings asset that holds app ids, exposed as a lazily loaded singleton.
 */
using UnityEngine;

namespace NorleTia.Social.OK
{
	public class OKPluginSettings : ScriptableObject
	{
		// We assume that there will be only one OKPluginSettings asset in Resources folder
		private const string OKPluginSettingsAssetName = "OKPluginSettings";
		
		private const string OKPluginSettingsPath = "Resources";
		
		private const string OKPluginSettingsAssetExtension = ".asset";

		[SerializeField]
		protected string _appId = "[YOUR_APP_ID]";
		[SerializeField]
		protected string _appIdWebGL = "[YOUR_APP_ID]";
		[SerializeField]
		protected string _appIdWebGLDev = "[YOUR_APP_ID]";
		
		public string appId
		{
			get { return _appId; }
		}

		private static OKPluginSettings _instance;

		public static OKPluginSettings instance
		{
			get
			{
				// Loads the OKPluginSettings asset from Resources on first access. If none is
				// found, it creates an in-memory instance with the default field values, which is
				// not saved as an asset.
				if (_instance == null)
				{
					_instance = Resources.Load(OKPluginSettingsAssetName) as OKPluginSettings;
					
					if (_instance == null)
					{
						_instance = CreateInstance<OKPluginSettings>();
					}
				}
				return _instance;
			}
		}
	}
}
