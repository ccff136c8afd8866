/*
 * Drop-down faction picker for the collection screen. Init stores the pages controller and the
 * model, then hooks global UICamera input and collection updates. ShowPanel opens the panel
 * through the animator. A click on a faction button selects that faction, pages to it and closes
 * the panel, while any other press or drag start just closes it. The chosen faction is saved in
 * PlayerPrefs so ShowCurrentFaction can restore it, and new-card counts are refreshed on each
 * collection update.
 */
namespace UI.Collection
{
    using JetBrains.Annotations;
    using Main;
    using Model;
    using System.Collections.Generic;
    using System.Linq;
    using UI.Common;
    using UI.Components;
    using UnityEngine;

	public class CollectionSelectButtons : MonoBehaviour
    {
		private const string LAST_COLLECTION_ID_KEY = "lastCollection";
		private const string CLOSE_TRIGGER = "close";
		private const string OPEN_TRIGGER = "open";
		/// <summary>
		/// Logos exist only for ids 1 and 2; any other faction id keeps whatever logo was set
		/// before.
		/// </summary>
		private static readonly Dictionary<int, string> FactionSprites = new Dictionary<int, string>()
		{
			{ 2, "academy_deck_icon" },
			{ 1, "knights_deck_icon" },
		};

		private int lastFactionId
		{ 
			// With nothing saved, the picker starts on faction 2.
			get { return PlayerPrefs.GetInt(LAST_COLLECTION_ID_KEY, 2); }
			set { PlayerPrefs.SetInt(LAST_COLLECTION_ID_KEY, value); }
		}

        bool _isShown;

		[SerializeField]
		protected Animator animator;
		[SerializeField]
		protected UILabel selectedFactionName;
		[SerializeField]
		protected UISprite selectedFactionLogo;
		[SerializeField]
		protected GameObject buttonSelection;
        [SerializeField]
        protected CollectionFactionButton[] buttons;
        [SerializeField]
        protected UILabel currentFactionNewCount;
        [SerializeField]
        protected GameObject currentFactionNewContainer;

        CollectionItemsPagesController _controller;
        IGameModel _model;

        void Awake()
		{
			// Starts in the closed animation state so the first ShowPanel trigger opens it.
			animator.SetTrigger(CLOSE_TRIGGER);
		}

        private bool _subscribed;

        void OnDestroy()
        {
            Unsubscribe();
        }

        public void Init(CollectionItemsPagesController controller, IGameModel model)
        {
            _controller = controller;
            _model = model;
            Subscribe();
        }

        [UsedImplicitly]
        public void ShowPanel()
        {
            if (!_isShown)
            {
                _isShown = true;
                animator.SetTrigger(OPEN_TRIGGER);
                UpdateButtonSelection();
            }
        }

		/// <summary>
		/// Requires Init to have run, since it uses both the controller and the model; it also
		/// saves the faction as the new last choice.
		/// </summary>
		void SetFactionVisual(int factionId)
		{
			_controller.SetToFaction(factionId);
			selectedFactionName.text = Locale.GetText(_model.catalog.GetFactionById(factionId).title);
			if (FactionSprites.ContainsKey(factionId))
				selectedFactionLogo.spriteName = FactionSprites[factionId];
            UpdateNewMarkers(factionId);
            lastFactionId = factionId;
        }
        
        void UpdateNewMarkers(int factionId)
        {
            var newCount = _model.profileController.collectionInfo.GetNewCount(factionId);
            currentFactionNewContainer.SetActive(newCount > 0);
            currentFactionNewCount.text = newCount.ToString();
        }
        
        public void ShowCurrentFaction(bool tryShowPanel)
        {
            if (tryShowPanel) ShowPanel();
            SetFactionVisual(lastFactionId);
            UpdateButtonSelection();
        }        
        
        void UpdateButtonSelection()
        {
            var button = buttons.FirstOrDefault(x => (int)x.factionId == lastFactionId);
            if (button != null)
            {
                buttonSelection.transform.position = button.gameObject.transform.position;
                // After matching the button's world position, the highlight is nudged 0.1 along
                // its own z axis.
                buttonSelection.transform.Translate(0, 0, 0.1f);
            }
        }

		void OnDragStart(GameObject go)
		{
            if (buttons.FirstOrDefault(x => x.gameObject == go) != null) return;
            ClosePanel();
		}

		void OnPress(GameObject go, bool press)
		{
            // Both press and release reach here, since the press flag is not checked. Any object
            // other than a faction button closes the panel, while faction buttons are left to
            // OnClick.
            if (buttons.FirstOrDefault(x => x.gameObject == go) != null) return;
            ClosePanel();
		}
        
        void OnClick(GameObject go)
		{
            var button = buttons.FirstOrDefault(x => x.gameObject == go);
            if (button != null)
            {
                SetFactionVisual((int)button.factionId);
                ClosePanel();
            }
        }

        void ClosePanel()
        {
			if (_isShown)
            {
                _isShown = false;
				animator.SetTrigger(CLOSE_TRIGGER);
            }
        }

        private void OnCollectionInfoUpdate()
        {
            // Each button's badge uses its own faction's count, while the header badge follows the
            // last chosen faction.
            foreach (var button in buttons)
            {
                button.Set(_model.profileController.collectionInfo.GetNewCount((int)button.factionId));
            }
            UpdateNewMarkers(lastFactionId);
        }

        void Subscribe()
        {
            // Calling Init again removes the earlier handlers first, so each event holds at most
            // one subscription from this picker.
            if (_subscribed)
            {
                Unsubscribe();
            }

            UICamera.onPress += OnPress;
            UICamera.onDragStart += OnDragStart;
            UICamera.onClick += OnClick;

            _model.profileController.collectionInfo.OnUpdateCollectionInfo += OnCollectionInfoUpdate;
            _subscribed = true;
        }

        void Unsubscribe()
        {
            UICamera.onPress -= OnPress;
            UICamera.onDragStart -= OnDragStart;
            UICamera.onClick -= OnClick;
            _model.profileController.collectionInfo.OnUpdateCollectionInfo -= OnCollectionInfoUpdate;
            _subscribed = false;
        }
    }
}
