/*
 * Inspector buttons that give the path highlight a fixed path starting at (0,0) and then show or
 * hide its effect.
 */
using System;
using NorleTia;
using M3.Components;
using UnityEngine;
using UnityExtensions;
using Object = UnityEngine.Object;

namespace M3.Components.Test
{
	public class Match3FieldPathHiliteTest : MonoBehaviour
	{
		public Match3FieldPathHilite Hilite;

		[InspectorButton]
		public void Setup()
		{
			Hilite.Setup(new PointsPath(new Point(0,0), "RRRDLLLDRRR", false));
		}

		[InspectorButton]
		public void ShowEffect()
		{
			Hilite.ShowEffect();
		}

		[InspectorButton]
		public void HideEffect()
		{
			Hilite.HideEffect();
		}
	}
}
