/*
 * Component that links a scene object to another GameObject, its Proxied target.
 */
using UnityEngine;


namespace Tutorial.Battle
{
	public class BattleObjectProxy : MonoBehaviour
	{
		public GameObject Proxied;
	}
}
