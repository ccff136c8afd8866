/*
 * Keeps one child instantiated from the prefab whose id matches the last requested id, clearing
 * older children and giving the children this object's layer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UI.Battle
{
    public class InstantiateById : MonoBehaviour
    {
        [System.Serializable]
        public class GameObjectWId
        {
            public int id;
            public GameObject objectInstance;
        }

        public List<GameObjectWId> prefabsInstances;
        int _lastId = int.MinValue;

        public void AddChildById(int id)
        {
            // Repeating the last id does nothing, and the int.MinValue start value lets the first
            // call proceed. An unknown id leaves no child but is still remembered.
            if (_lastId == id)
            {
                return;
            }
            transform.ClearChildren();
            GameObjectWId prefabInstance = prefabsInstances.FirstOrDefault(x => x.id == id);
            if (prefabInstance != null)
            {
                Instantiate(prefabInstance.objectInstance, transform);
            }
            NGUITools.SetChildLayer(transform, gameObject.layer);
            _lastId = id;
        }
    }
}
