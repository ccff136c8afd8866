/*
 * Fills the icon, background and shadow parents with the prefabs set for an arena, using the
 * profile's arena id or an id passed to SetArenaId. Repeating the current id does nothing;
 * otherwise each parent is cleared and refilled.
 */
using Model.Profile;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace UI.Lobby
{
	public class ArenaViewInitializer : LobbyUserProfileListener
	{
		/// <summary>
		/// Set to -1 so the first call always rebuilds the view.
		/// </summary>
		private int _currentArenaId = -1;

	    [SerializeField] protected Transform backParent;
        [SerializeField] protected GameObject iconParent;
	    [SerializeField] protected Transform shadowParent;
	    [SerializeField] protected List<ArenaView> views;

        public void SetArenaId(int id)
		{
			SetView(id);
		}

		protected override void OnUserProfileUpdate(IUserProfile obj)
		{
			SetView(obj.arenaId);
		}

		private void SetView(int id)
		{
			if (_currentArenaId == id)
			{
				return;
			}

			_currentArenaId = id;

            // A missing parent or prefab is skipped, so only the slots that are set get filled.
            if (iconParent != null)
		        iconParent.transform.ClearChildren();

            if (backParent != null)
			    backParent.ClearChildren();

		    if (shadowParent != null)
		        shadowParent.ClearChildren();

		    // The list is indexed by arena id minus one: arena 1 uses views[0].
		    var arenaView = views[id - 1];
            if (iconParent != null && arenaView.iconPrefab != null)
		        iconParent.transform.AddChildSimple(arenaView.iconPrefab, true);

		    if (backParent != null && arenaView.backPrefab != null)
		        backParent.AddChildSimple(arenaView.backPrefab, true);

		    if (shadowParent != null && arenaView.shadowPrefab != null)
		        shadowParent.AddChildSimple(arenaView.shadowPrefab, true);
		}

        [Serializable]
	    public class ArenaView
	    {
	        public UIWidget backPrefab;
            public UIWidget iconPrefab;
            public UIWidget shadowPrefab;
	    }
	}
}
