/*
 * Passes one Setup call to every child tab element in array order.
 */
using System.Collections.Generic;
using NorleTia;
using Model;
using UI.Lobby.PVE;
using UnityEngine;

namespace UI.Lobby.PVE
{
    public class PVETabElementsGroup : PVETabElement
    {
        [SerializeField] protected PVETabElement[] _tabElements;

        public override void Setup(PVETabElementData data)
        {
            _tabElements.ForEach(x => x.Setup(data));
        }
    }
}
