/*
 * Delays building a BundleCategoriesManager until the asset bundle manager is initialized. If the
 * manager is already ready, it is built in the constructor. Otherwise, a coroutine on the given
 * MonoBehaviour polls once per frame and builds it. Without such a host, the categoriesManager
 * getter builds it lazily. Until then, the getter returns null. Terminate cancels a pending poll.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.AssetsManager
{
    public class CategoriesManagerWrapper
    {
        private readonly IAssetBundleManager _manager;
        private readonly IBundleMetaCategories _bundleMeta;
        private BundleCategoriesManager _categoryManager;
        private Coroutine _createManagerCoroutine;

        [CanBeNull] private readonly MonoBehaviour _coroutineObject;

        public CategoriesManagerWrapper(IAssetBundleManager manager, IBundleMetaCategories bundleMeta,
            [CanBeNull] MonoBehaviour coroutineObject)
        {
            _manager = manager;
            _bundleMeta = bundleMeta;
            _coroutineObject = coroutineObject;
            if (_manager.isInitialized)
                CreateCategoryManager();
            else if (_coroutineObject != null)
                _createManagerCoroutine = _coroutineObject.StartCoroutine(WaitForCreateCategoryManager());
        }

        public BundleCategoriesManager categoriesManager
        {
            get
            {
                // Only the no-host case builds here; with a host, construction is left to the
                // coroutine.
                if (_categoryManager == null && _coroutineObject == null && _manager.isInitialized)
                    CreateCategoryManager();
                return _categoryManager;
            }
        }

        public void Terminate()
        {
            if (_createManagerCoroutine != null && _coroutineObject != null)
            {
                _coroutineObject.StopCoroutine(_createManagerCoroutine);
                _createManagerCoroutine = null;
            }
        }

        private IEnumerator WaitForCreateCategoryManager()
        {
            while (!_manager.isInitialized)
                yield return null;
            CreateCategoryManager();
        }

        private void CreateCategoryManager()
        {
            _categoryManager = new BundleCategoriesManager(_manager, _bundleMeta);
            // Clearing the handle makes a later Terminate do nothing once creation has finished.
            _createManagerCoroutine = null;
        }
    }
}
