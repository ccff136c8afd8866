/*
 * Treats a list of GameObjects tagged with integer ids as a switch. Set shows the entries with the
 * given id and hides the others, and two lookups map between ids and objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Helpers
{
    public class SetActiveById : MonoBehaviour
    {
        public List<GameObjectById> containers;

        /// <summary>
        /// Every container with a matching id is activated, so duplicate ids show several objects;
        /// an id with no match hides them all.
        /// </summary>
        public void Set(int id)
        {
            foreach (var container in containers)
            {
                container.gameObject.SetActive(id == container.id);
            }
        }
        
        /// <summary>
        /// Returns the id of the first matching entry, or null when the object is not in the list.
        /// </summary>
        public int? GetIdByGameObject(GameObject go)
        {
            GameObjectById result = containers.Find(x => x.gameObject == go);
            if (result != null)
            {
                return result.id;
            }

            return null;
        }

        /// <summary>
        /// Returns the object of the first entry with that id, or null.
        /// </summary>
        public GameObject GetGameObjectById(int id)
        {
            GameObjectById result = containers.Find(x => x.id == id);
            if (result != null)
            {
                return result.gameObject;
            }

            return null;
        }
        
        [Serializable]
        public class GameObjectById
        {
            public GameObject gameObject;
            public int id;
        }
    }
}
