/*
 * Passes one Setup call to every child element in array order, so several parts of a button share
 * the same data.
 */
using System.Collections.Generic;
using NorleTia;
using Model;
using UnityEngine;

namespace UI.Lobby.PVE
{
    public class PVEOpponentButtonGroup : PVEOpponentButton
    {
        [SerializeField] protected PVEOpponentButton[] _buttonElements;

        public override void Setup(PVEOpponentButtonData data)
        {
            _buttonElements.ForEach(x => x.Setup(data));
        }
    }
}
