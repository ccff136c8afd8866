/*
 * Obsolete button element whose Setup does nothing with the data it is given.
 */
using System;
using JetBrains.Annotations;

namespace UI.Lobby.PVE.ButtonElement
{
    [Obsolete]
    public class PVEOpponentButtonSelected : PVEOpponentButton
    {
        public override void Setup(PVEOpponentButtonData data)
        {

        }
    }
}
