/*
 * Scene singleton that creates prefab instances by enum key. CreatePrefab looks the key up in the
 * serialized prefabsList, instantiates that prefab under a parent and returns its component of
 * type T. The instance registers itself in Awake, so a call made before that, or with no instance
 * in the scene, throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Components
{
    public class PrefabsCreator : MonoBehaviour
	{
		private static PrefabsCreator _instance;


		[Serializable]
	    public class PrefabData
	    {
	        public GameObject prefabRef;
	        public Prefabs prefabType;
	    } 

		public enum Prefabs
		{
            CardBig,         
            CardSmall,
            ItemCardPrice,
            FlyingText,
	        CollectionViewCard,
	        DeckView,
            DeckBigCard,
            DeckSmallCard,
	        MessageBox,
            SelectFractionItem,
            Hint,
            CardMedium
        }
		
		public List<PrefabData> prefabsList;


	    // ReSharper disable once UnusedMember.Local
		[UsedImplicitly]
	    private void Awake()
		{
			// A later-awakened instance replaces an earlier one as the static instance.
			_instance = this;			
		}

        public static T CreatePrefab<T>(Prefabs pType, Transform parent, bool resetTransform = true, bool setLayerRecursive = false) where T:class
		{
			if (!_instance)
			{
				throw new InvalidOperationException("PrefabsCreator not initialized. Drop prefab somewere on scene");
			}
			// If a key appears more than once in the list, the first entry wins.
			var data = _instance.prefabsList.Find(x => x.prefabType == pType);
			if (data == null)
				throw new NullReferenceException("[PrefabsCreator] Prefab not set for:" + pType);            

		    // resetTransform and setLayerRecursive are passed straight through to
		    // GameObjectUtils.AddChildSimple.
		    var resultGameObject = GameObjectUtils.AddChildSimple(parent, data.prefabRef.transform, resetTransform, setLayerRecursive).gameObject;
		    return resultGameObject.GetComponent<T>();

		}

        public static void ClearChildren(Transform targetTransform)
        {
            // Destroy is deferred to the end of the frame, so the children are still present right
            // after this returns.
            foreach (Transform childTransform in targetTransform)
            {
                Destroy(childTransform.gameObject);
            }
        }
    }
}
