using System;
using UnityEngine;

public class SimpleParentPrefabPool<TObject> : PrefabPool<TObject> where TObject : Component
{
    private readonly Transform m_Parent;

    private readonly bool m_ResetTransform;

    private readonly bool m_SetLayerRecursive;

    public event Action<TObject> OnCreateObject;

    public SimpleParentPrefabPool(Transform aParent, TObject aPrefab)
        : this(aParent, aPrefab, true, false)
    {
    }

    public SimpleParentPrefabPool(Transform aParent, TObject aPrefab, bool aResetTransform, bool aSetLayerRecursive)
        : base(aPrefab)
    {
        m_Parent = aParent;
        m_ResetTransform = aResetTransform;
        m_SetLayerRecursive = aSetLayerRecursive;
    }

    protected override TObject createObject()
    {
        var obj = m_Parent.AddChildSimple(m_Prefab, m_ResetTransform, m_SetLayerRecursive);
        if (OnCreateObject != null)
            OnCreateObject(obj);
        return obj;
    }
}
