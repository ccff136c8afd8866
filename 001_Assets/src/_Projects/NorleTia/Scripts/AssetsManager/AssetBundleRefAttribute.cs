/*
 * Marks a string field as an asset bundle reference, holding a display label and the expected
 * asset type.
 */
using System;
using UnityEngine;

namespace NorleTia.AssetsManager
{
	public class AssetBundleRefAttribute : PropertyAttribute
	{
		public AssetBundleRefAttribute(string label, Type refType)
		{
			Label = label;
			RefType = refType;
		}

		public Type RefType { get; private set; }
		public string Label { get; private set; }
	}
}
