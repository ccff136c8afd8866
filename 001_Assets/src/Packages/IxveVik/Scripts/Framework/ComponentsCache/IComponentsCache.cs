/*
 * Returns the component stored in the cache for a given runtime component type.
 */
using System;
using UnityEngine;

namespace NorleTia.ComponentsCache
{
    public interface IComponentsCache
    {
        Component GetComponent(Type componentType);
    }
}
