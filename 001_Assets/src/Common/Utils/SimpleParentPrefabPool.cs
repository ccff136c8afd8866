/*
 * A prefab pool that makes each new object a child of a fixed parent through AddChildSimple. It
 * passes the constructor's transform and layer flags along and announces each created object
 * through OnCreateObject.
 */
using System;
using UnityEngine;

public class SimpleParentPrefabPool<TObject> : PrefabPool<TObject> where TObject : Component
{
    private Transform m_Parent;

    private bool m_ResetTransform;

    private bool m_SetLayerRecursive;

    public event Action<TObject> OnCreateObject;

    public SimpleParentPrefabPool(Transform aParent, TObject aPrefab, bool aResetTransform = true, bool aSetLayerRecursive = false)
        : base(aPrefab)
    {
        m_Parent = aParent;
        m_ResetTransform = aResetTransform;
        m_SetLayerRecursive = aSetLayerRecursive;
    }

    protected override TObject createObject()
    {
        var obj = m_Parent.AddChildSimple(m_Prefab, m_ResetTransform, m_SetLayerRecursive);
        // Subscribers hear of each object created here before it is handed out.
        OnCreateObject.Fire(obj);
        return obj;
    }
}
