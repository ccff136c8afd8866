/*
 * Runs friend loading and invites for one network: it builds commands through the factory and
 * hands them to the network's queue through the addCommand delegate. It keeps either a full friend
 * set or a paged one; the getters read whichever exists, preferring the full set, and return empty
 * lists when neither does.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social
{
	public class SNBaseFriendsController 
	{
		SNBaseFriends	  		_friends;
		SNBaseFriendsPaged	  	_friendsPaged;
		private	ISNBaseFactory	_factory;
		private SNCommandPermissions _perms;
		Action<SNBaseCommand>	_addCommand;

		public event Action<IList<string>>	OnFriendsInvited;

		public SNBaseFriendsController(	ISNBaseFactory factory, SNCommandPermissions	perms, 
		                         Action<SNBaseCommand>	addCommand)
		{
			_factory		= factory;
			_perms			= perms;
			_addCommand		= addCommand;
		}
		
		public IEnumerable<SNInviteFriend> allInviteFriends {
			get{
				if(_friends != null)
				{
					return _friends.allInviteFriends;
				}
				if( _friendsPaged != null )
				{
					return _friendsPaged.allInviteFriends;
				}
				return new List<SNInviteFriend>();
			}
		}
		
		public IEnumerable<string> allInstalledFriends {
			get{
				if( _friends != null )
				{
					return _friends.allInstalledFriends;
				}
				if( _friendsPaged != null )
				{
					return _friendsPaged.allInstalledFriends;
				}
				return new List<string>();
			}
		}

		/// <summary>
		/// True when the full set is loaded or nothing was requested; only a paged set can report
		/// that pages are still pending.
		/// </summary>
		public bool allFriendsLoaded {
			get {
				if( _friends != null )
				{
					return true;
				}
				if( _friendsPaged != null )
				{
					return _friendsPaged.allFriendsLoaded;
				}
				return true;
			}
		}

		public void LoadAllFriends( Action onLoadFriendsComplete, int friendsToInviteLimit = 0 )
		{
			// A fresh holder for each load; the queued commands call back into the instance they
			// were built for, so a later holder does not receive results from an earlier load.
			_friends = new SNBaseFriends();

			// The permission check is queued first, so the friend commands run only after it
			// completes.
			string[] permissions = _perms.GetFriendsPermissions();
			if(permissions != null)
			{
				_addCommand( _factory.GetPermissions(permissions));
			}
			
			SNBaseCommand[]	friendCommands = _friends.InstantiateRunCommands(_factory, onLoadFriendsComplete, friendsToInviteLimit);
			foreach( SNBaseCommand	command in friendCommands )
			{
				_addCommand(command);
			}
		}

		public void LoadFriendsPaged( Action onLoadFriendsComplete )
		{
			_friendsPaged = new SNBaseFriendsPaged();

			string[] permissions = _perms.GetFriendsPermissions();
			if(permissions != null)
			{
				_addCommand( _factory.GetPermissions(permissions));
			}
			
			SNBaseCommand[]	friendCommands = _friendsPaged.InstantiateRunCommands(_factory, onLoadFriendsComplete, 0);
			foreach( SNBaseCommand	command in friendCommands )
			{
				_addCommand(command);
			}
		}

		/// <summary>
		/// Precondition: LoadFriendsPaged has been called, since that is what creates
		/// _friendsPaged.
		/// </summary>
		public void LoadNextFriendsPage()
		{
			_friendsPaged.GetNextPage();
		}
		
		/// <summary>
		/// Empties both holders before dropping them, so any enumerables already returned, which
		/// are the holders' own lists, show as empty too.
		/// </summary>
		public void ResetFriends()
		{
			if( _friends != null )
			{
				_friends.Reset();
			}
			if( _friendsPaged != null )
			{
				_friendsPaged.Reset();
			}
			_friends = null;
			_friendsPaged = null;
		}

		public void ShowInviteDialog( string[] excludeIDs, string title, string message )
		{
			SNInviteParams _params		 = new SNInviteParams();
			_params.excludeFriends		 = excludeIDs;
			_params.postingTitle		 = title;
			_params.postingMessage		 = message;
			_addCommand(_factory.GetInvite(_params, OnFriendsInvitedCallback));
		}

		public	void InviteFriends( string[] friendsIds, string title, string message )
		{
			SNInviteParams _params		 = new SNInviteParams();
			_params.invitingFriends		 = friendsIds;
			_params.postingTitle		 = title;
			_params.postingMessage		 = message;
			_addCommand(_factory.GetInvite(_params, OnFriendsInvitedCallback));
		}

		/// <summary>
		/// Raises this controller's own event, which is separate from
		/// SNBaseNetwork.OnFriendsInvited; that one is fed only by the network's obsolete invite
		/// methods.
		/// </summary>
		void OnFriendsInvitedCallback( IList<string> invitedFriends )
		{
			this.OnFriendsInvited.Fire(invitedFriends);
		}
	}
}
