/*
 * Gives any IComponentsCacheHolder a lazily created component cache. The first lookup builds a
 * Cache for the holder's GameObject with capacity 4 and stores it on the holder, and later lookups
 * reuse it.
 */
using NorleTia.ComponentsCache;

namespace UnityEngine
{
    public static class ComponentsCacheHolderExtension
    {
        const int INITIAL_CAPACITY = 4;

        #region Private CreateCache
        private static IComponentsCache CreateCache(GameObject gameObject, int initialCapacity)
        {
            return new Cache(gameObject, initialCapacity);
        }
        #endregion Private CreateCache

        #region GetComponentViaCache

        public static Component GetComponentViaCache(this IComponentsCacheHolder holder, System.Type type)
        {
            if (holder.componentsCache == null)
            {
                holder.componentsCache = CreateCache(holder.gameObject, INITIAL_CAPACITY);
            }

            return holder.componentsCache.GetComponent(type);
        }

        public static TComponent GetComponentViaCache<TComponent>(this IComponentsCacheHolder holder) where TComponent : Component
        {
            var res = holder.GetComponentViaCache(typeof(TComponent));
            // The as cast returns null instead of throwing if the cache hands back a component of
            // another type.
            return res as TComponent;
        }
        #endregion GetComponentViaCache
    }
}
