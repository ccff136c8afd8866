/*
 * Creates the tab element prefab under this transform on the first Setup, then forwards each Setup
 * to that instance. Unity's null check recreates the instance if it was destroyed.
 */
using NorleTia;
using JetBrains.Annotations;
using UI.Lobby.PVE;
using UnityEngine;

namespace UI.Lobby.PVE
{
    public class PVETabPrefabProxyElement : PVETabElement
    {
        [SerializeField] protected PVETabElement _prefab;
        protected PVETabElement _instance;

        public override void Setup(PVETabElementData tabElementData)
        {
            if (_instance == null)
            {
                _instance = transform.AddChildSimple(_prefab, true, true);
            }
            _instance.Setup(tabElementData);
        }
    }


}
