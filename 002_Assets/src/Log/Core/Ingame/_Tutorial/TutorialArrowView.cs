/*
 * Empty MonoBehaviour whose component identifies tutorial arrow instances.
 */
using UnityEngine;

namespace Tutorial
{
	public class TutorialArrowView: MonoBehaviour
	{
	}
}
