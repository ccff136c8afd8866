/*
 * Prefab pool that creates each new object as a child of a fixed parent GameObject through
 * GameObjectUtils.AddChild, passing the stored reset-transform and recursive-layer flags.
 * Destruction is inherited from PrefabPool.
 */
using UnityEngine;

public class ParentPrefabPool<TObject> : PrefabPool<TObject> where TObject : Component
{
    private GameObject m_Parent;

    private bool m_ResetTransform;

    private bool m_SetLayerRecursive;

    public ParentPrefabPool(GameObject aParent, TObject aPrefab, bool aResetTransform, bool aSetLayerRecursive)
        : base(aPrefab)
    {
        m_Parent = aParent;
        m_ResetTransform = aResetTransform;
        m_SetLayerRecursive = aSetLayerRecursive;
    }

    protected override TObject createObject()
    {
        return GameObjectUtils.AddChild<TObject>(m_Parent, m_Prefab, m_ResetTransform, m_SetLayerRecursive);
    }
}
