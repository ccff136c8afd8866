/*
 * Base for every PVE tab widget; groups and proxies forward the same data down the tree.
 */
using UnityEngine;

namespace UI.Lobby.PVE
{
    public abstract class PVETabElement : MonoBehaviour
    {
        public abstract void Setup(PVETabElementData data);
    }
}
