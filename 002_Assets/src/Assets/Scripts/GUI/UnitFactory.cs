/*
 * Builds card visuals from asset bundles, keyed by a graphics code. A serialized list maps each
 * code to a bundle prefab reference. The main CreateImage clears the parent and finds the matching
 * entry, and that entry loads the prefab and instantiates it under the parent. The new instance is
 * then handed to onCreated together with the caller's info value. An unknown code logs a warning
 * and calls onError instead. The two shorter overloads take the owner object from the parent, and
 * take the code either from the string itself or from an IUnitVisualInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using NorleTia;
using NorleTia.AssetsManager;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Model;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.Components
{
    public class UnitFactory : MonoBehaviour
    {
        /// <summary>
        /// Pairs a graphics code with a bundle prefab reference. The AssetBundleRef object is built
        /// lazily on the first Instantiate and reused on later calls.
        /// </summary>
        [Serializable]
        public class UnitSpriteSetting
        {
            [AssetBundleRef("Prefab in Bundle", typeof(UnitCardBack))]
            [FormerlySerializedAs("resourceName")]
            public string PrefabBundleRef;

            [FormerlySerializedAs("code")]
            public string Graphics;

            private AssetBundleRef<UnitCardBack> _assetBundleRef;

            private static void AddObject(Transform parent, UnitCardBack loadedObject, Action<UnitCardBack> onCreated)
            {
                var instance = UnityEngine.Object.Instantiate(loadedObject, parent);
                onCreated.Fire(instance);
            }

            public void Instantiate(
                [NotNull] IAssetBundleManager manager, 
                [NotNull] GameObject ownerGameObject, 
                [NotNull] Transform parent, 
                Action<UnitCardBack> onCreated)
            {
                if (_assetBundleRef == null)
                {
                    _assetBundleRef = new AssetBundleRef<UnitCardBack>(PrefabBundleRef);
                }

                // Instantiation runs inside the load callback, so the card appears whenever the
                // asset manager finishes loading, not necessarily before this method returns.
                _assetBundleRef.LoadAsset(manager, ownerGameObject, (loadedObject) => { AddObject(parent, loadedObject, onCreated); });
            }
        }

        [FormerlySerializedAs("unitSprites")] public List<UnitSpriteSetting> SpriteSettings;

        private static void ClearChildren(Transform transformParent)
        {
            foreach (Transform child in transformParent)
            {
                Destroy(child.gameObject);
            }
        }

        public void CreateImage<T>(
            [NotNull] Transform parent, 
            [NotNull] string graphics, 
            [NotNull] GameObject ownerGameObject, 
            T info, 
            Action<T, UnitCardBack> onCreated = null, 
            Action onError = null)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // Children are destroyed before ownerGameObject and graphics are checked, so a call
            // that then throws still leaves the parent being emptied. Unity's Destroy also waits
            // until the end of the frame, so the old children still exist during this call.
            ClearChildren(parent);

            if (ownerGameObject == null)
            {
                throw new ArgumentNullException("ownerGameObject");
            }


            if (string.IsNullOrEmpty(graphics))
            {
                throw new ArgumentException("Value cannot be null or empty.", "graphics");
            }

            // Find returns the first entry whose code matches exactly. If codes are duplicated,
            // only the earliest entry is ever used.
            var unit = SpriteSettings.Find(x => x.Graphics == graphics);
            if (unit == null)
            {
                Log.Warning("[UnitFactory] Entry {0} not found in {1}", graphics, name);
                onError.Fire();
                return;
            }

            unit.Instantiate(Main.Game.assetBundleManager, ownerGameObject, parent, (newCard) => { onCreated.Fire(info, newCard); });
        }

        public void CreateImage(
            [NotNull] Transform parent,
            [NotNull] string graphics)
        {
            // The graphics string also serves as the info payload, and neither onCreated nor
            // onError is supplied.
            CreateImage(parent, graphics, parent.gameObject, graphics);
        }

        public void CreateImage<[SuppressMessage("ReSharper", "SA1117")] T>(
            [NotNull] Transform parent, 
            [NotNull] T info, 
            Action<T, UnitCardBack> onCreated = null, 
            Action onError = null)
            where T : class, IUnitVisualInfo
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The info's code becomes the lookup key, and the info object itself becomes the
            // onCreated payload.
            CreateImage(parent, info.code, parent.gameObject, info, onCreated, onError);
        }
    }
}
