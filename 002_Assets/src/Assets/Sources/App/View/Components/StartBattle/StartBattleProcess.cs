/*
 * Component that starts a battle request: it fetches the model, throws if there is none, and hands
 * it to a new BattleRequestor. The method is virtual so subclasses can use a different requestor.
 */
using Model;
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Components.StartBattle
{
    public class StartBattleProcess : MonoBehaviour
    {
        public GameModelProvider ModelProvider;

        [UsedImplicitly]
        public virtual void StartBattleRequest()
        {
            var modelLocal = ModelProvider.GetModel();
            if(modelLocal == null)
            {
                throw new InvalidOperationException("modelLocal");
            }
            var requestor = new BattleRequestor(modelLocal);
            requestor.MakeRequest();
        }
    }
}
