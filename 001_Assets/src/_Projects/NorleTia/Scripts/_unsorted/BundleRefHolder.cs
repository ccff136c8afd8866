/*
 * Ties bundle lifetimes to a GameObject: each bundle is retained once when first registered, and
 * every registered bundle is unloaded when the object is destroyed.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.AssetsManager
{
	class BundleRefHolder : MonoBehaviour
	{
		private readonly List<IAssetBundle> _registeredAssetBundles = new List<IAssetBundle>();

		public void RetainAndRegisterForUnloadIfNotRegistered(IAssetBundle bundle)
		{
			if(_registeredAssetBundles.Contains(bundle))
				return;

			_registeredAssetBundles.Add(bundle);
			bundle.Retain();
		}

		[UsedImplicitly]
		void OnDestroy()
		{
			_registeredAssetBundles.ForEach(x => x.Unload());
			_registeredAssetBundles.Clear();
		}
	}
}
