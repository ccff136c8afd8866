/*
 * Declared in the UnityEngine namespace; pairs a game object with a components cache that can be
 * replaced.
 */
using NorleTia.ComponentsCache;

namespace UnityEngine
{
    public interface IComponentsCacheHolder
    {
        IComponentsCache componentsCache { get; set; }
        GameObject gameObject { get; }
    }
}
