/*
 * Once the game model is ready, this waits for the asset bundle manager to finish initializing and
 * to list its bundles. It then loads each bundle not marked as cached and unloads it as soon as it
 * has loaded. It runs once, as the Start coroutine.
 */
using System.Collections;
using System.Linq;
using NorleTia;
using NorleTia.AssetsManager;
using JetBrains.Annotations;
using Model;
using UnityEngine;

namespace Components.Loading
{
	public class SilentBundleLoader : MonoBehaviour
	{
		public GameModelProvider Model;

		[UsedImplicitly]
		IEnumerator Start()
		{
			yield return Model.WaitForInitialization();

			var model = Model.GetModel();

			IAssetBundleManager abm = model.assetBundleManager;

			while (!abm.isInitialized)
			{
				yield return null;
			}

			// allBundles can still be null after isInitialized turns true, so both conditions are
			// polled once per frame.
			while (abm.allBundles == null)
			{
				yield return null;
			}

			foreach (var bundle in abm.allBundles.Values.Where(bundle => !bundle.isBundleCached))
			{
				// The callback gets the loaded bundle and unloads it at once, so the loaded bundle
				// is not kept.
				bundle.LoadAndRetain(b => b.Unload());
			}
		}
	}
}
