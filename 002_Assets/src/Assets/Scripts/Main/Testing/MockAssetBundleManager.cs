/*
 * Test double that always reports itself initialized and exposes the given bundles keyed by info
 * name. Two bundles with the same name make the constructor throw, because Dictionary.Add rejects
 * duplicate keys.
 */
using System.Collections.Generic;
using NorleTia.AssetsManager;

namespace Main.Testing
{
	public class MockAssetBundleManager : IAssetBundleManager
	{
		public MockAssetBundleManager(params IAssetBundle[] allBundles)
		{
			var all = new Dictionary<string, IAssetBundle>();
			allBundles.ForEach(x => all.Add(x.info.name, x));
			this.allBundles = all;
		}

		public bool isInitialized { get { return true; } }
		public IDictionary<string, IAssetBundle> allBundles { get; private set; }
	}
}
