/*
 * Base for every opponent-button part; each override renders itself from one
 * PVEOpponentButtonData.
 */
using UnityEngine;

namespace UI.Lobby.PVE
{
    public abstract class PVEOpponentButton : MonoBehaviour
    {
        public abstract void Setup(PVEOpponentButtonData data);
    }
}
