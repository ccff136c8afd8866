/*
 * The actions opponent buttons call on PVE opponents. PVERealController implements both on the PVE
 * system, and each takes a non-null opponent.
 */
using System;
using Model;
using UnityEngine;
using Object = UnityEngine.Object;

using Main;
using UI.Lobby.PVE.ButtonElement;
using UI.Windows.Match3.Wnd.MessageBox;
using JetBrains.Annotations;

namespace UI.Lobby.PVE
{
    public abstract class PVEAbstractController
    {
        public abstract void ChangeOpponent([NotNull] IPVEOpponent opponent);
        public abstract void SetCurrentOpponent([NotNull] IPVEOpponent opponent);
    }
}
