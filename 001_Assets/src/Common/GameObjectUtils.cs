/*
 * Extension and static helpers for Unity scene hierarchies: walking ancestors and descendants,
 * building path and tree strings for logging, destroying or toggling children, and instantiating
 * prefabs under a parent with layer and transform handling. Callbacks can also be run from
 * coroutines hosted on a given MonoBehaviour. AddChild routes placement through AddTo, while
 * AddChildSimple keeps the parenting done by Instantiate.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Text;
using System.Linq;

public static class GameObjectUtils
{
    public static void SwitchActive(this GameObject go)
    {
        go.SetActive(!go.activeSelf);
    }
    
    /// <summary>
    /// Tests the object itself first, then each ancestor, and returns the first whose activeSelf is
    /// false. The walk stops at the top-level object without testing it, so null comes back when
    /// everything below it is active.
    /// </summary>
    public static GameObject GetFirstNotActiveParent(this GameObject obj)
    {
        var root = obj.transform;
        while (root.parent != null)
        {
            if (root.gameObject.activeSelf)
            {
                root = root.parent;
            }
            else
            {
                return root.gameObject;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Prepends each name with a slash while climbing, so the result reads from the top-level
    /// object down, e.g. Root/Panel/Button.
    /// </summary>
    public static string GetHierarchyPath(this GameObject obj)
    {
        var path = new StringBuilder();
        var current = obj.transform;
        while (current.parent != null)
        {
            path.Insert(0, current.gameObject.name);
            path.Insert(0, '/');
            current = current.parent;
        }
        
        path.Insert(0, current.gameObject.name);
        return path.ToString();
    }

    #region Children traces
    public static string GetChildrenTrace(this Transform go, bool traceActivity = false)
    {
        var sb = new StringBuilder();
        traceChildren(go, 0, sb, traceActivity);

        return sb.ToString();
    }

    /// <summary>
    /// Indents four spaces per depth level and, with traceActivity, adds ':True' or ':False', so a
    /// child one level down prints as '    Name:True'.
    /// </summary>
    private static void traceChildren(Transform t, int depth, StringBuilder sb, bool traceActivity)
    {
        sb.Append(' ', checked(4 * depth));
        sb.Append(t.gameObject.name);

        if (traceActivity)
        {
            sb.Append(':');
            sb.Append(t.gameObject.activeSelf);
        }

        sb.Append('\n');

        foreach (Transform transform in t)
        {
            traceChildren(transform, checked(depth + 1), sb, traceActivity);
        }
    }
    #endregion
    
    #region Remove childs 
    public static void ClearChildren(this GameObject go)
    {
        ClearChildren(go.transform);
    }

    public static void ClearChildren(this Transform go)
    {
        var gos = new List<GameObject>();
        foreach (Transform xform in go)
        {
            gos.Add(xform.gameObject);
        }

        // Children are collected first so that destroying them does not disturb the Transform
        // enumeration. They are deactivated because Destroy takes effect only after the current
        // frame's update loop.
        foreach (var child in gos)
        {
            child.SetActive(false);
            GameObject.Destroy(child);
        }
    }
    #endregion
    
    public static void SetChildrenActive(Transform go, bool value)
    {
        foreach  (Transform xform in go)
        {
            xform.gameObject.SetActive(value);
        }
    }

    public static T AddChildSimple<T>(this Transform parent, T prefab, bool resetTransform = true, bool setLayerRecursive = false) where T : Component
    {
        var go = (T)MonoBehaviour.Instantiate(prefab, parent);

        if (resetTransform)
            TransformUtils.Reset(go.transform);

        if (setLayerRecursive)
            SetLayerRecursively(go.transform, parent.gameObject.layer);

        return go;
    }

    public static T AddChild<T>(this GameObject parent, T prefab, bool resetTransform = true, bool setLayerRecursive = false) where T : Component
    {
        var go = (T)MonoBehaviour.Instantiate(prefab, parent.transform);
        var goTr = go.transform;
        // Besides parenting, AddTo always gives at least the new object the parent's layer, which
        // AddChildSimple does only when setLayerRecursive is set.
        goTr.AddTo(parent, resetTransform, setLayerRecursive);
        return go;
    }

    /// <summary>
    /// Lazily yields all descendants, not the parent itself, each after its own descendants. For P
    /// with child A holding B, it yields B then A, while the pre-order variant yields A then B.
    /// </summary>
    public static IEnumerable<GameObject> GetChildsRecursivePostOrder(this GameObject parent)
    {
        foreach (Transform to in parent.transform)
        {
            var go = to.gameObject;
            foreach (var child in go.GetChildsRecursivePostOrder())
                yield return child;

            yield return go;
        }
    }

    public static IEnumerable<GameObject> GetChildsRecursivePreOrder(this GameObject parent)
    {
        foreach (Transform to in parent.transform)
        {
            var go = to.gameObject;
            yield return go;

            foreach (var child in go.GetChildsRecursivePreOrder())
                yield return child;
        }
    }

    public static void AddTo(this Transform aTrans, GameObject aParent, bool aResetTransform = true, bool aSetLayerRecursive = false)
    {
        if (aSetLayerRecursive)
            SetLayerRecursively(aTrans, aParent.layer);
        else
            aTrans.gameObject.layer = aParent.layer;

        if (aResetTransform)
        {
            // Assigning parent keeps the world pose before TransformUtils.Reset runs; without
            // reset, SetParent with false keeps the local values instead.
            aTrans.parent = aParent.transform;
            TransformUtils.Reset(aTrans);
        }
        else
            aTrans.SetParent(aParent.transform, false);
    }

    public static void SetLayerRecursively(this Transform go, int layer)
    {
        go.gameObject.layer = layer;

        foreach (Transform newGo in go)
            SetLayerRecursively(newGo, layer);
    }

    public static T GetObjectWithTag<T>(string tagName) where T : Component
    {
        GameObject foundObj = GameObject.FindGameObjectWithTag(tagName);
        if (foundObj != null)
            return foundObj.GetComponent<T>();
        return null;
    }

    public static List<Transform> GetChildren(this Transform go, bool onlyActive = false)
    {
        var children = new List<Transform>();

        foreach (Transform child in go)
        {
            if (onlyActive && !child.gameObject.activeSelf)
            {
                continue;
            }

            children.Add(child);
        }

        return children;
    }

    public static T FindComponentInParents<T>(this Transform go) where T : Component
    {
        var parent = go.parent;
        if (parent == null)
            return null;

        var comp = parent.GetComponent<T>();
        if (comp != null)
            return comp;

        // Starts at the direct parent, not the object itself, and recurses upward until a match or
        // the top-level object.
        return parent.FindComponentInParents<T>();
    }

    public static void PlayAnimation(MonoBehaviour mb, Animation anim, Action onComplete)
    {
        mb.StartCoroutine(playAnimation(anim, onComplete));
    }
    private static IEnumerator playAnimation(Animation anim, Action onComplete)
    {
        anim.Play();
        // Polls once per frame. If the hosting MonoBehaviour's object is deactivated or destroyed,
        // the coroutine stops and onComplete never runs.
        while (anim.isPlaying)
            yield return 0;
        onComplete();
    }


    public static void DelayCall(MonoBehaviour mb, float delay, Action callback)
    {
        mb.StartCoroutine(delayCall(delay, callback));
    }
    private static IEnumerator delayCall(float delay, Action callback)
    {
        // WaitForSeconds uses scaled time, so Time.timeScale stretches or pauses the delay.
        yield return new WaitForSeconds(delay);
        callback();
    }

    public static Transform FindTransformByName(Transform parent, string name)
    {
        if (parent.name == name)
        {
            return parent;
        }

        // GetComponentsInChildren without includeInactive skips inactive descendants and also
        // returns the parent itself.
        var children = parent.GetComponentsInChildren<Transform>();
        foreach (var c in children)
        {
            if (c.name == name)
                return c;
        }

        return null;
    }
}
