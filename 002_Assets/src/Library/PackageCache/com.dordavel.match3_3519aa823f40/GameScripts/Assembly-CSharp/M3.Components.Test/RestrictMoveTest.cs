/*
 * Inspector buttons on the driver that either clear the expected user movement or set it to a
 * fixed four-step path starting at (0,0).
 */
using NorleTia;
using UnityEngine;
using Object = UnityEngine.Object;

namespace M3.Components.Test
{
	public class RestrictMoveTest : MonoBehaviour
	{
		public Match3Driver Driver;
		[InspectorButton]
		public void CleanRestriction()
		{
			Driver.SetupExpectedUserMovement(null);
		}
		[InspectorButton]
		public void SetupRestriction_0_0_DDRR()
		{
			Driver.SetupExpectedUserMovement(new ExpectedUserMovement(new PointsPath(new Point(0, 0), "DDRR", false)));
		}
	}
}
