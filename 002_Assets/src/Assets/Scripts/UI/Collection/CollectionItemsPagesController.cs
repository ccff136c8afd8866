/*
 * Horizontal paging of the collection, with one page of unit items per catalog faction. Set
 * creates the pages on first use by cloning a template, then refills each with a per-faction
 * filter and indexes them by faction id. SetToFaction moves the container so the chosen page sits
 * at the origin, jumping on the first call and tweening on later ones. It reports the new faction
 * through OnPagedToFactionId, and pages other than the current one are hidden once the move ends.
 */
namespace UI.Collection
{
    using Common;
    using DG.Tweening;
    using JetBrains.Annotations;
    using Model;
    using System;
    using System.Collections.Generic;
    using UI.Components;
    using UnityEngine;

    public class CollectionItemsPagesController : MonoBehaviour
    {
        public event Action<int> OnPagedToFactionId;

        public CollectionWindowItems scrollItem;

        public Transform scrollItemsContainer;

        public UIGrid scrollItemsGrid;

        Dictionary<int, CollectionWindowItems> _factionGameObjectsById;

        List<CollectionWindowItems> _scrollItems;

        CollectionWindowItems _currentPage;
        bool _switchFactioPageInProgress;
        int _currentFaction;

        public void Set(User.UserCollectionInfo info, Action<IUnitInfo> onTap, ItemsFilter filter = null)
        {
            if (_scrollItems == null)
            {
                // Pages are created only once, sized by the faction count of the first call; later
                // calls reuse them by index.
                FirstStartSetUpPrefabs(info.catalog.factions.Length);
            }
            _factionGameObjectsById = new Dictionary<int, CollectionWindowItems>();
            for (int index = 0; index < info.catalog.factions.Length; index++)
            {
                if (_scrollItems[index] == null) continue;
                var factionId = info.catalog.factions[index].id;
                // Without an extra filter each page shows only its own faction; otherwise the
                // given filter is combined with the page's faction id.
                var factionFilter = filter == null ? ItemsFilter.FilterByFractionId(factionId) : new ItemsFilter(filter, factionId);
                _scrollItems[index].Set(info, factionFilter, onTap);
                _scrollItems[index].scrollView.panel.ResetAndUpdateAnchors();
                // Dictionary.Add throws on a repeated faction id, so catalog faction ids must be
                // unique.
                _factionGameObjectsById.Add(info.catalog.factions[index].id, _scrollItems[index]);
                _scrollItems[index].gameObject.SetActive(true);
            }

            scrollItemsGrid.repositionNow = true;
        }

        void FastSetScrolltoFaction(int id)
        {
            var box = _factionGameObjectsById[id];
            _currentPage = box;
            _currentFaction = id;
            var newPosGo = box.gameObject;
            newPosGo.SetActive(true);
            var currentPos = scrollItemsContainer.transform.localPosition;
            // Negating the page's local x brings it to the origin, e.g. a page at x = 1280 puts
            // the container at x = -1280.
            currentPos.x = (newPosGo.transform.localPosition.x * -1);
            scrollItemsContainer.transform.localPosition = currentPos;
            OnPagedToFactionId.Fire(id);
            _factionGameObjectsById.ForEach(x =>
            {
                if (x.Key != id)
                {
                    x.Value.gameObject.SetActive(false);
                }
            });

            scrollItemsGrid.repositionNow = true;
        }

        public void SetToFaction(int id, Action onComplete = null)
        {
            if (_currentPage == null)
            {
                FastSetScrolltoFaction(id);
                onComplete.Fire();
                return;
            }

            if (_currentFaction == id)
            {
                onComplete.Fire();
                return;
            }

            // A request that arrives mid-tween is dropped, yet onComplete still runs, so callers
            // cannot assume the page changed.
            if (_switchFactioPageInProgress)
            {
                onComplete.Fire();
                return;
            }

            var box = _factionGameObjectsById[id];
            _currentPage = box;
            _currentFaction = id;

            var newPosGo = box.gameObject;
            newPosGo.SetActive(true);
            var newPos = newPosGo.transform.localPosition.x * -1;


            // Other pages stay active until the 0.4 s tween finishes, so the old and new pages are
            // both visible while sliding; only then are they hidden and the faction announced.
            _switchFactioPageInProgress = true;
            scrollItemsContainer.transform.DOLocalMoveX(newPos, 0.4f).OnComplete(() =>
            {
                _switchFactioPageInProgress = false;
                OnPagedToFactionId.Fire(id);
                onComplete.Fire();
                _factionGameObjectsById.ForEach(x =>
                {
                    if (x.Key != id)
                    {
                        x.Value.gameObject.SetActive(false);
                    }
                });
            });
        }

        [NotNull]
        public CollectionWindowItems GetCurrentPage()
        {
            if (_currentPage != null) return _currentPage;
            // Stays unset until the first SetToFaction call.
            throw new InvalidOperationException("Current page not set.");
        }

        void FirstStartSetUpPrefabs(int count)
        {
            _scrollItems = new List<CollectionWindowItems>();
            for (int i = 0; i < count; i++)
            {
                // Index 0 uses the template itself; every further page is a copy placed under the
                // same parent.
                var scrollView = scrollItem;
                if (i > 0)
                {
                    var go = Instantiate(scrollItem.gameObject, scrollItem.transform.parent);
                    scrollView = go.GetComponent<CollectionWindowItems>();
                }
                scrollView.scrollView.ResetPosition();
                scrollView.gameObject.SetActive(true);
                _scrollItems.Add(scrollView);
            }
        }
    }
}
