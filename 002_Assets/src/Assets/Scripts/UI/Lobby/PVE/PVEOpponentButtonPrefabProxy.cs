/*
 * Creates the prefab under this transform on the first Setup and reuses that instance afterwards.
 * Each Setup also reactivates it.
 */
using NorleTia;
using JetBrains.Annotations;
using Model;
using UI.Lobby.PVE;
using UnityEngine;

namespace UI.Lobby.PVE
{
    public class PVEOpponentButtonPrefabProxy : PVEOpponentButton
    {
        [SerializeField] protected PVEOpponentButton _prefab;
        protected PVEOpponentButton _instance;

        public override void Setup(PVEOpponentButtonData data)
        {
            // Unity's null check also treats a destroyed instance as missing, so it is recreated.
            if (_instance == null)
            {
                _instance = transform.AddChildSimple(_prefab, true, true);
            }
            _instance.Setup(data);
            _instance.gameObject.SetActive(true);

            // Only the selected opponent's button is registered with the first-PVE tutorial.
            if (data.selected)
            {
                Tutorial.FirstPVEBattle.FirstPVE.RegisterTutorialObject(this);
            }
        }
    }
}
