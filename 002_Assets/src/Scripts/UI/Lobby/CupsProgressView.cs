/*
 * Shows the user's cup progress toward the next arena. On each profile update it finds the next
 * arena by id. If one exists, it shows the cups as a count over the next threshold with a partial
 * bar. Otherwise it shows a full bar and the bare cup count.
 */
using NorleTia;
using Model;
using Model.Profile;
using UnityEngine;

namespace UI.Lobby
{
	public class CupsProgressView : LobbyUserProfileListener
	{
		[SerializeField] protected GameObject cupsIcon;
		[SerializeField] protected UILabel progress;
		[SerializeField] protected UIProgressBar progressBar;
		[SerializeField] protected UITable progressTable;

		public void SetupCupsInfo(int userCups, int prevArenaCups, int nexArenaCups)
		{
			// Every widget is optional; each is touched only when assigned.
			if (cupsIcon)
			{
				cupsIcon.SetActive(true);
			}
			if (progress)
			{
                progress.text = string.Format("{0}/{1}", userCups, nexArenaCups);
			}
			if (progressBar)
			{
				// Progress is measured from the current arena's threshold, e.g. 150 cups with
				// thresholds 100 and 200 gives 50/100 = 0.5; cups below 100 clamp to 0.
				progressBar.value = Mathf.Clamp01((float)Mathf.Max(userCups - prevArenaCups, 0) / (float)(nexArenaCups - prevArenaCups));
			}
			if (progressTable)
			{
				progressTable.Reposition();
			}
		}

		public void SetCupsForMaxLevel(int cups)
		{
			if (progressBar)
			{
				progressBar.value = 1f;
			}
			if (cupsIcon)
			{
				cupsIcon.SetActive(false);
			}
			if (progress)
			{
				progress.text = cups.ToString();
			}
			if (progressTable)
			{
				progressTable.Reposition();
			}
		}

		protected override void OnUserProfileUpdate(IUserProfile obj)
		{
			SetArenaInfo();
		}

		private void SetArenaInfo()
		{
            IArena currentArena = catalog.GetArenaById(profile.arenaId);
            // Arenas are assumed to have consecutive ids; no arena at id + 1 means the user is at
            // the last arena.
            IArena nextArena = catalog.GetArenaById(currentArena.id + 1);

            if (nextArena != null)
            {
                SetupCupsInfo(profile.cups, currentArena.cups, nextArena.cups);
            }
            else
            {
                SetCupsForMaxLevel(profile.cups);
            }
		}
	}
}
