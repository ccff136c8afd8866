/*
 * Obsolete button element whose Setup ignores the data it receives.
 */
using System;

namespace UI.Lobby.PVE.ButtonElement
{
    [Obsolete]
    public class PVEOpponentButtonComplete : PVEOpponentButton
    {
        public override void Setup(PVEOpponentButtonData data)
        {

        }
    }
}
