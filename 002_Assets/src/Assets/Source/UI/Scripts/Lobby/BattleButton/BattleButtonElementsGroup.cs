/*
 * Composite element that passes the same battle button data to each child element, in array order.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Lobby.BattleButton
{
	public class BattleButtonElementsGroup : BattleButtonElement
	{
		[SerializeField]
		protected BattleButtonElement[] _elements;

		public override void Setup([NotNull] IBattleButtonData data)
		{
			_elements.ForEach(x => x.Setup(data));
		}
	}
}
