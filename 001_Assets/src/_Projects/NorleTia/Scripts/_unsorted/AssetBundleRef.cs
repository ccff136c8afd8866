using System;
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.AssetsManager
{
    public sealed class AssetBundleRef<TRefType> where TRefType : UnityEngine.Object
    {
        TRefType _ref;

        public AssetBundleRef(string refSting)
        {
            if (refSting.IsNullOrEmpty())
                throw new ArgumentNullException("refSting");
            
            var tokens = refSting.Split(':');
            if (tokens.Length != 2)
            {
                Log.Trace("[AssetBundleRef] refSting = {0}", refSting);
                throw new ArgumentException("Wrong refString", "refSting");
            }

            bundleName = tokens[0].ToLower();
            assetName = tokens[1].Replace('\\','/').ToLower();
        }

        public AssetBundleRef([NotNull] string bundle, [NotNull] string asset)
        {
            if (string.IsNullOrEmpty(bundle))
                throw new ArgumentException("Value cannot be null or empty.", "bundle");
            
            if (string.IsNullOrEmpty(asset))
                throw new ArgumentException("Value cannot be null or empty.", "asset");

            bundleName = bundle.ToLower();
            assetName = asset.Replace('\\', '/').ToLower();
        }

        public string bundleName { get; private set; }

        public string assetName { get; private set; }

        private static TRefType LoadAssetEditorOnly(string assetName)
        {
#if UNITY_EDITOR
                TRefType returnAsset = UnityEditor.AssetDatabase.LoadAssetAtPath<TRefType>(assetName);
                
                if (returnAsset == null)
                {
	                var goAsset = UnityEditor.AssetDatabase.LoadAssetAtPath<GameObject>(assetName);
					if (goAsset != null)
						returnAsset = goAsset.GetComponent<TRefType>();
                }

                if (returnAsset == null)
                {
	                throw new Exception("Cant load asset " + assetName);
                }

				return returnAsset;
#else
			return null;
#endif
		}

        [NotNull]
        private static TRefType LoadAssetFromBundle([NotNull] string assetName, [NotNull] IAssetBundle bundle)
        {
	        if (bundle == null)
		        throw new ArgumentNullException("bundle");

	        if (string.IsNullOrEmpty(assetName))
		        throw new ArgumentException("Value cannot be null or empty.", "assetName");

	        var assetBundle = bundle.assetBundle;
			if(assetBundle == null)
				throw new ArgumentException("Bundle not loaded", "bundle");

	        var asset = (TRefType) assetBundle.LoadAsset(assetName, typeof (TRefType));
			if(asset != null)
				return asset;

	        var refGo = (GameObject) assetBundle.LoadAsset(assetName, typeof(GameObject));
	        if (refGo == null)
		        throw new InvalidOperationException("Asset not found: " + assetName);

	        asset = refGo.GetComponent<TRefType>();
	        if (asset != null)
		        return asset;

	        throw new InvalidOperationException("Cant load asset: " + assetName);
		}

        static void RetainAndRegisterForUnloadIfNotRegistered([NotNull] GameObject owner, [NotNull] IAssetBundle bundle)
        {
	        if (owner == null)
		        throw new ArgumentNullException("owner");

	        if (bundle == null)
		        throw new ArgumentNullException("bundle");

	        if (!owner)
		        throw new ObjectDisposedException("owner");

	        var holder = owner.GetComponent<BundleRefHolder>();
	        if (holder == null)
		        holder = owner.AddComponent<BundleRefHolder>();
	        if (holder == null)
		        throw new InvalidOperationException("holder == null");

	        holder.RetainAndRegisterForUnloadIfNotRegistered(bundle);
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", bundleName, assetName);
        }

        public void LoadAsset([NotNull] IAssetBundleManager assetBundleManager, [NotNull] GameObject owner, [NotNull] Action<TRefType> onSuccess)
        {
	        if (assetBundleManager == null)
		        throw new ArgumentNullException("assetBundleManager");

	        if (owner == null)
		        throw new ArgumentNullException("owner");

	        if (!owner)
		        throw new ObjectDisposedException("owner");
	        
	        if (onSuccess == null)
		        throw new ArgumentNullException("onSuccess");
	        
	        if (!_ref && Platform.isEditor)
		        _ref = LoadAssetEditorOnly(assetName);
	        
	        if (_ref)
	        {
		        onSuccess(_ref);
		        return;
	        }
	        
	        var bundle = GetBundle(assetBundleManager);
	        bundle.LoadAndRetain(loadedAssetBundle => OnBundleLoaded(loadedAssetBundle, owner, onSuccess));
        }

        void OnBundleLoaded(IAssetBundle loadedAssetBundle, UnityEngine.GameObject owner, [NotNull] Action<TRefType> onSuccess)
        {
	        if (!owner)
	        {
		        loadedAssetBundle.Unload();
		        return;
	        }

	        RetainAndRegisterForUnloadIfNotRegistered(owner, loadedAssetBundle);

	        _ref = LoadAssetFromBundle(assetName, loadedAssetBundle);

			loadedAssetBundle.Unload();
	        onSuccess(_ref);
        }
        [NotNull]
        IAssetBundle GetBundle(IAssetBundleManager assetBundleManager)
        {
            var bundle = assetBundleManager.GetBundle(bundleName);
            if (bundle == null)
                throw new InvalidOperationException("Bundle not found: " + bundleName);

            return bundle;
        }
	}
}
