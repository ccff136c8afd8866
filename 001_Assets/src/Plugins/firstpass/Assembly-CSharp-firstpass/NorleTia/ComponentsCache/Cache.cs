/*
 * Caches GetComponent lookups on one GameObject by component type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleTia.ComponentsCache
{
	public class Cache : IComponentsCache
	{
		public Cache(GameObject gameObject, int initialCapacity)
		{
			if (gameObject == null)
				throw new ArgumentNullException("gameObject");

			if (initialCapacity < 0)
				throw new ArgumentOutOfRangeException("initialCapacity");

			_gameObject = gameObject;
			_initialCapacity = initialCapacity;
		}

		/// <summary>
		/// The dictionary is allocated on first use with the capacity given to the constructor.
		/// Whatever GetComponent returns for a type, including null when the component is absent,
		/// is stored, so later calls for that type never query the GameObject again.
		/// </summary>
		public Component GetComponent(Type componentType)
		{
			if (_cache == null)
				_cache = new Dictionary<Type, Component>(_initialCapacity);

			Component component;
			if (_cache.TryGetValue(componentType, out component))
				return component;

			component = _gameObject.GetComponent(componentType);
			_cache.Add(componentType, component);
			return component;
		}

		private GameObject _gameObject;
		private Dictionary<Type, Component> _cache;
		private int _initialCapacity;
	}
}
