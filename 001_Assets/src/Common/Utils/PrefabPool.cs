/*
 * Pool of Component instances built from one prefab: new entries are instantiated copies, and
 * destroying an entry destroys its whole GameObject.
 */
using UnityEngine;

public class PrefabPool<TObject> : ObjectsPool<TObject> where TObject : Component
{
    protected TObject m_Prefab;

    public PrefabPool(TObject aPrefab)
    {
        m_Prefab = aPrefab;
    }

    protected override TObject createObject()
    {
        return Object.Instantiate(m_Prefab);
    }

    protected override void destroyObject(TObject aObj)
    {
        Object.Destroy(aObj.gameObject);
    }
}
