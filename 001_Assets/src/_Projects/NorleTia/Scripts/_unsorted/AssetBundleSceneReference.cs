/*
 * Per-scene queue of bundle loaders, one for each scene load. Release unloads the oldest loader
 * and returns true once the queue is empty, which tells the scene manager to drop its entry.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace NorleTia.AssetsManager
{
    sealed class AssetBundleSceneReference
    {
        private readonly Queue<IAssetBundleSceneManagerBundleLoader> _refs = new Queue<IAssetBundleSceneManagerBundleLoader>();
        
        public void AddRef(IAssetBundleSceneManagerBundleLoader loader)
        {
            _refs.Enqueue(loader);
        }

        public bool Release()
        {
            if (_refs.Count == 0)
                return true;
            
            var dequeue = _refs.Dequeue();
            dequeue.Unload();
            return _refs.Count == 0;
        }
    }
}
