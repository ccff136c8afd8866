/*
 * Empty component marked obsolete; scene loading is meant to go through the view controller
 * instead.
 */
using System;
using NorleTia;
using UI;
using UI.Windows;
using UI.Windows.Match3;
using UnityEngine;

namespace Components.StartBattle
{
	[Obsolete("Use viewController (from code) instead")]
	public class BattleSceneLoader: MonoBehaviour
	{
	}
}
