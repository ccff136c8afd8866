/*
 * Hands out and takes back pooled elements, with one prefab pool per color built from the Elements
 * array. The pools are created lazily on the first allocate or free. An allocated element is
 * activated; a freed one is deactivated, returned to its pool and moved onto the pool parent's
 * layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace M3.Components
{
    public class ElementsFactory : ResourceSingletonBehaviour<ElementsFactory>
    {
        public Element[] Elements;
        public Transform PoolParent;
        private readonly Dictionary<Colors, PrefabPool<Element>> _pools = new Dictionary<Colors, PrefabPool<Element>>();

        [NotNull]
        public Element AllocateElement(Colors color)
        {
            Initialize();
            // The enum check comes first, so an undefined value and a defined color that has no
            // prefab produce different messages.
            if (!Enum.IsDefined(typeof(Colors), color))
                throw new ArgumentException("Color is not defined in enum:" + color, "color");
            if (!_pools.ContainsKey(color))
                throw new ArgumentException("Color is not defined in Elements:" + color, "color");
            Element obj = _pools[color].GetObject();
            if (!obj.gameObject.activeSelf)
                obj.gameObject.SetActive(true);
            return obj;
        }

        public void FreeElement([NotNull] Element element)
        {
            Initialize();
            if (element == null)
                throw new ArgumentNullException("element");
            element.gameObject.SetActive(false);
            // The pool is chosen by the element's own Color field, so that field decides which
            // pool takes the element back.
            _pools[element.Color].ReturnObject(element);
            if (element.gameObject.layer == PoolParent.gameObject.layer)
                return;
            GameObjectUtils.SetLayerRecursively(element.transform, PoolParent.gameObject.layer);
        }

        public IEnumerable<Colors> GetElementColors()
        {
            return Elements.Select(x => x.Color).Distinct();
        }

        private void Initialize()
        {
            // The pools count as built once there is one per array entry; a duplicate color throws
            // instead of overwriting an existing pool.
            if (_pools.Count == Elements.Length)
                return;
            foreach (Element element in Elements)
            {
                if (_pools.ContainsKey(element.Color))
                    throw new Exception("Duplicate color: " + element.Color);
                _pools.Add(element.Color, new SimpleParentPrefabPool<Element>(PoolParent, element, true, true));
            }
        }
    }
}
