/*
 * Reuses objects. GetObject pops the most recently returned one and asks the subclass to create a
 * new one only when none are free.
 */
using System.Collections.Generic;

public abstract class ObjectsPool<TObject>
{
    private readonly Stack<TObject> m_FreeObjects = new Stack<TObject>();

    protected abstract TObject createObject();

    protected abstract void destroyObject(TObject aObj);

    public TObject GetObject()
    {
        return m_FreeObjects.Count > 0 ? m_FreeObjects.Pop() : createObject();
    }

    public void ReturnObject(TObject aObj)
    {
        m_FreeObjects.Push(aObj);
    }
}
