/*
 * Base for battle button parts that configure themselves from battle button data.
 */
using JetBrains.Annotations;
using UI.Lobby.BattleButton;
using UnityEngine;

namespace UI.Lobby.BattleButton
{
	public abstract class BattleButtonElement : MonoBehaviour
	{
		public abstract void Setup([NotNull] IBattleButtonData data);
    }
}
