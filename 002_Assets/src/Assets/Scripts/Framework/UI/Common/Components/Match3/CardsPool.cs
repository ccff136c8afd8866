/*
 * Pools card visuals keyed by unit code. AllocateObject reuses a released card with the same code,
 * or instantiates the prefab under this transform, and marks it active. A soft release moves a
 * card to the released list but leaves it visible until HideSoftReleased runs, so a card can stay
 * on screen while already counted as free.
 */
using System.Collections.Generic;
using UI.Battle;
using UnityEngine;

namespace UI.Components
{
    public class CardsPool : MonoBehaviour
    {
        private readonly List<PoolObject> _poolReleased = new List<PoolObject>();
        private readonly List<PoolObject> _poolActive = new List<PoolObject>();

        private class PoolObject
        {
            public UnitCardVisual card;
            public string code;
        }

        public void ReleaseAll(bool soft = false)
        {
            // ReleaseCard removes the entry at index 0 each pass, so the loop ends once the active
            // list is empty.
            while (_poolActive.Count > 0)
            {
                ReleaseCard(_poolActive[0], soft);
            }
        }
        public void HideSoftReleased()
        {
            // Walks the whole released list, including cards already hidden by a normal release.
            foreach (var poolObject in _poolReleased)
            {
                poolObject.card.gameObject.SetActive(false);
            }
        }

        private void ReleaseCard(PoolObject pooledCard, bool soft)
        {
            _poolReleased.Add(pooledCard);
            _poolActive.Remove(pooledCard);
      
            if (!soft)
                pooledCard.card.gameObject.SetActive(false);
        }

        public UnitCardVisual AllocateObject(UnitCardVisual prefabInstance, string unitCode)
        {
            // Only an exact code match is reused; a released card with a different code stays in
            // the list, so the pool keeps at least one card per code it has seen.
            var pooledCard = _poolReleased.Find(x=> x.code==unitCode);
            
            if (pooledCard != null)
            {
                _poolReleased.Remove(pooledCard);
            }

            if (pooledCard == null)
            {
                var newCard = GameObjectUtils.AddChildSimple(transform, prefabInstance, true, true);
                pooledCard = new PoolObject {card = newCard, code=unitCode};
            }

            pooledCard.card.gameObject.SetActive(true);
            _poolActive.Add(pooledCard);

            return pooledCard.card;
        }
    }
}
