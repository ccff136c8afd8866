/*
 * Inspector button that swaps two colors on the driver's field. It builds a Fill that maps every
 * Color1 cell to Color2 and every Color2 cell to Color1, then queues the animation the driver
 * returns.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using M3.Components;
using UnityEngine;
using Object = UnityEngine.Object;

namespace M3.Components.Test
{
	public class Match3ColorChangeTest : MonoBehaviour
	{
		public Match3Driver Driver;
		public AnimationPlayer Player;
		public Colors Color1 = Colors.Blue;
		public Colors Color2 = Colors.Green;

		[InspectorButton]
		public void Change()
		{
			var changeInfo = new Fill();

			// Both color lists are read before the change is applied, so the two mappings do not
			// affect each other.
			Driver.game.field.GetColorPoints(Color1).ForEach(c1Point => changeInfo.Add(Color2, c1Point));
			Driver.game.field.GetColorPoints(Color2).ForEach(c2Point => changeInfo.Add(Color1, c2Point));

			var animation = Driver.MakeColorChange(changeInfo);
			Player.AddAnimation(animation);
		}
	}
}
