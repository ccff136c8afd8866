// Stand-in for the Facebook Unity SDK's FacebookSettings (SDK not available here): the settings asset
// Resources/FacebookSettings, here a JSON file of its serialized fields (appIds, selectedAppIndex). Without one the
// defaults of a new asset hold: the single app id "0".
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Settings
{
	public class FacebookSettings : ScriptableObject
	{
		const string AssetName = "FacebookSettings";

		static FacebookSettings s_defaults;

		[SerializeField]
		int selectedAppIndex = 0;

		[SerializeField]
		List<string> appIds = new List<string> { "0" };

		public static string AppId
		{
			get
			{
				FacebookSettings settings = Resources.Load<FacebookSettings>(AssetName);
				if (settings == null)
				{
					if (s_defaults == null) s_defaults = CreateInstance<FacebookSettings>();
					settings = s_defaults;
				}
				return settings.appIds[settings.selectedAppIndex];
			}
		}
	}
}
