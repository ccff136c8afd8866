/*
 * Inspector test: two serialized OpenChestInfo values can each be shown through WndOpenChest.Show
 * with a callback that logs "OnGet" as an error. Start fetches the model from the provider.
 */
using NorleTia;
using Components;
using JetBrains.Annotations;
using UI.Windows.Match3.Wnd.OpenChest;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.OpenChest.Test
{
	public class WndOpenChestTest : MonoBehaviour
	{
		public OpenChestInfo Info1;
		public OpenChestInfo Info2;

		public GameModelProvider Provider;

		private static void OnGet()
		{
			Log.Error("OnGet");
		}

		[InspectorButton]
		public void ShowInfo1()
		{
			WndOpenChest.Show(Info1, OnGet);
		}

		[InspectorButton]
		public void ShowInfo2()
		{
			WndOpenChest.Show(Info2, OnGet);
		}

		[UsedImplicitly]
		private void Start()
		{
			Provider.GetModel();
		}
	}
}
