// Stand-in for NGUI's UIAtlas and UISpriteData (NGUI not available here): an atlas is the list of sprite rects that is
// set on it (no texture is ever packed or read) and its material; GetSprite finds a sprite by name in that list.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x;
	public int y;
	public int width;
	public int height;

	public int borderLeft;
	public int borderRight;
	public int borderTop;
	public int borderBottom;

	public int paddingLeft;
	public int paddingRight;
	public int paddingTop;
	public int paddingBottom;

	public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }
}

public class UIAtlas : MonoBehaviour
{
	[HideInInspector] [SerializeField] Material material;
	[HideInInspector] [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[HideInInspector] [SerializeField] float mPixelSize = 1f;

	public Material spriteMaterial
	{
		get { return material; }
		set { material = value; }
	}

	/// <summary>True when the material's shader is a premultiplied-alpha one (its name says "Premultiplied").</summary>
	public bool premultipliedAlpha
	{
		get { return material != null && material.shader != null && material.shader.name.Contains("Premultiplied"); }
	}

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value ?? new List<UISpriteData>(); }
	}

	public float pixelSize
	{
		get { return mPixelSize; }
		// Unlike NGUI, which marks the atlas as changed when the clamped size differs, this stub
		// only stores it.
		set { mPixelSize = Mathf.Clamp(value, 0.25f, 4f); }
	}

	/// <summary>The first sprite of that name in the sprite list, or null.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in mSprites)
			if (s != null && s.name == name) return s;
		return null;
	}
}
