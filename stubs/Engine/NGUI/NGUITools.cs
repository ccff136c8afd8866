// Stand-in for NGUI's NGUITools (NGUI not available here): the helpers the game calls, working on the engine stand-in's
// objects as NGUI's do (parent search, activation, layers, children, premultiplied colours, the camera for a layer).
using UnityEngine;

public static class NGUITools
{
	/// <summary>True when the behaviour exists, is enabled and its object is active in the hierarchy.</summary>
	public static bool GetActive(Behaviour mb)
	{
		return mb && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go) go.SetActive(state);
	}

	/// <summary>The component on <paramref name="go"/> or on its nearest parent that has one; inactive objects count.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		return FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Tells the rects (widgets, panels) from <paramref name="go"/> down that their parent may have changed.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
		UIRect[] rects = go.GetComponentsInChildren<UIRect>();
		for (int i = 0, imax = rects.Length; i < imax; ++i) rects[i].ParentHasChanged();
	}

	/// <summary>Puts every object below <paramref name="t"/> (not <paramref name="t"/> itself) on <paramref name="layer"/>.</summary>
	public static void SetChildLayer(this Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	/// <summary>A new empty child of <paramref name="parent"/>, on its layer, at the local origin.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		var go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>A copy of <paramref name="prefab"/> as a child of <paramref name="parent"/>, on its layer, placed as the prefab is locally.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = prefab.transform.localPosition;
			t.localRotation = prefab.transform.localRotation;
			t.localScale = prefab.transform.localScale;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Destroys the object; a game object is first deactivated and taken out of its parent, as NGUI does, so that it stops counting at once.</summary>
	public static void Destroy(Object obj)
	{
		if (!obj) return;
		if (obj is Transform t)
		{
			obj = t.gameObject;
		}
		if (obj is GameObject go)
		{
			go.SetActive(false);
			go.transform.SetParent(null);
		}
		Object.Destroy(obj);
	}

	/// <summary>The colour with its rgb multiplied by its alpha.</summary>
	public static Color ApplyPMA(Color c)
	{
		if (c.a != 1f)
		{
			c.r *= c.a;
			c.g *= c.a;
			c.b *= c.a;
		}
		return c;
	}

	/// <summary>
	/// The camera that draws <paramref name="layer"/>: first an NGUI event camera, then any active enabled camera whose
	/// culling mask holds the layer; null when none does.
	/// </summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		foreach (UICamera uic in UICamera.list)
		{
			Camera cam = uic.cachedCamera;
			if (cam && (cam.cullingMask & layerMask) != 0) return cam;
		}
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			if (cam && cam.enabled && (cam.cullingMask & layerMask) != 0) return cam;
		return null;
	}
}
