/*
 * Base for a social network that runs requests as commands through one serial queue. Public
 * methods queue commands built by the factory, CheckCommandQueue runs one at a time, and
 * OnCommandComplete, subscribed to the static SNBaseCommand.CompleteEvent, starts the next.
 * Loading events bracket each busy period. Subclasses supply the factory, the permissions and the
 * session state.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace NorleTia.Social
{
	public abstract class SNBaseNetwork : ISocialNetwork
	{
		private readonly ISNBaseFactory mFactory;
		private readonly SNCommandPermissions mPerms;

		
		SNBaseFriendsController		mFriendsController;

		Queue<SNBaseCommand>	mCommands;
		SNBaseCommand			mCurCommand;

		public event Action			OnStateChange;
		public event Action			OnLoadingStarted;
		public event Action			OnLoadingFinished;
		public event Action<IList<string>>	OnFriendsInvited;

		public SNBaseFriendsController friendsController {
			get {
				return mFriendsController;
			}
		}

		public abstract bool isSessionValid { get; }

		public abstract bool isRealNetwork { get; }
		
		public abstract string accessToken { get; }

		public abstract string name { get; }

		protected abstract bool initialized { get; }

		public SNBaseNetwork( ISNBaseFactory factory, SNCommandPermissions perms )
		{
			this.mFactory = factory;
			this.mPerms = perms;
			mFriendsController		= new SNBaseFriendsController(this.mFactory, this.mPerms, new Action<SNBaseCommand>(AddCommand));
			mCommands = new Queue<SNBaseCommand>();
			// The event is static, so each network instance hears the completion of every command;
			// OnCommandComplete filters by identity.
			SNBaseCommand.CompleteEvent += OnCommandComplete;
		}
		
		public void Init( Action<bool> onInitComplete )
		{
			if (initialized)
			{
				onInitComplete(true);
				return;
			}

			AddCommand( mFactory.GetInit(onInitComplete, mPerms.GetInitPermissions()) );
		}

		public void Login( Action<string> onLoginComplete )
		{
			// A valid session short-circuits login: the callback gets the current token and the
			// state-change event fires, without touching the queue.
			if( isSessionValid )
			{
				onLoginComplete( accessToken );
				OnStateChange.Fire();
			}
			else
			{
				string[] loginPermissions = mPerms.GetLoginPermissions();
				AddCommand( mFactory.GetLogin( 
				                               (string token) =>
				                               {
					onLoginComplete.Fire(token);
					OnStateChange.Fire();
				},
				                               loginPermissions ) );
			}
		}
		
		public void Logout( Action onLogoutComplete )
		{
			AddCommand( mFactory.GetLogout( () =>
			                               {           
				onLogoutComplete.Fire();
				OnStateChange.Fire();
			} )  );
		}
		
		public void DeleteSocialRequests()
		{
			AddCommand( mFactory.GetDeleteRequest() );
		}
		
		public void SendReminder( RemainderData data )
		{
			AddCommand( mFactory.GetSendReminder(data) );
		}

		[Obsolete("Use friendsController")]
		public void LoadAllFriends( Action onLoadFriendsComplete, int friendsToInviteLimit = 0 )
		{
			mFriendsController.LoadAllFriends(onLoadFriendsComplete, friendsToInviteLimit);
		}
		
		/// <summary>
		/// When a permission check is required, it is queued ahead so user info is fetched only
		/// after it completes; MakePost follows the same pattern.
		/// </summary>
		public void LoadUserData(Action<SNUserData> onUserLoadComplete )
		{
			string[] perms = mPerms.GetUserInfoPermissions();
			if(perms != null)
			{
				AddCommand( mFactory.GetPermissions(perms));
			}
			AddCommand( mFactory.GetUserInfo(onUserLoadComplete) );
		}
		
		public void MakePost( SNPostData postData, Action<bool> onComplete )
		{
			string[] perms = mPerms.GetMakePostPermissions();
			if(perms != null)
			{
				AddCommand( mFactory.GetPermissions(perms));
			}
			AddCommand( mFactory.GetMakePost(postData, onComplete) );
		}
			
		[Obsolete("Use friendsController")]
		public void ShowInviteDialog( string[] excludeIDs, string title, string message )
		{
			SNInviteParams _params		 = new SNInviteParams();
			_params.excludeFriends		 = excludeIDs;
			_params.postingTitle		 = title;
			_params.postingMessage		 = message;
			AddCommand(mFactory.GetInvite(_params, OnFriendsInvitedCallback));
		}
		
		[Obsolete("Use friendsController")]
		public	void InviteFriends( string[] friendsIds, string title, string message )
		{
			SNInviteParams _params		 = new SNInviteParams();
			_params.invitingFriends		 = friendsIds;
			_params.postingTitle		 = title;
			_params.postingMessage		 = message;
			AddCommand(mFactory.GetInvite(_params, OnFriendsInvitedCallback));
		}

		[Obsolete("Use friendsController")]
		public IEnumerable<SNInviteFriend> allInviteFriends {
			get{
				return mFriendsController.allInviteFriends;
			}
		}
		
		[Obsolete("Use friendsController")]
		public IEnumerable<string> allInstalledFriends {
			get{
				return mFriendsController.allInstalledFriends;
			}
		}

		public void GetFriendsData(Action<IList<SNFriendData>> onComplete)
		{
			AddCommand( mFactory.GetFriendsData(onComplete) );
		}

		/// <summary>
		/// True while a command runs or waits; the current command counts, so this stays true until
		/// its completion is handled.
		/// </summary>
		public bool isLoadingInProgress {
			get {
				return mCurCommand != null || mCommands.Count > 0;
			}
		}
		
		public bool IsInited()
		{
			return initialized;
		}
		
		public virtual void Reset()
		{
			ClearAllCommands();
			mFriendsController.ResetFriends();
		}

		[Obsolete("Use friendsController")]
		public void ResetFriends()
		{
			mFriendsController.ResetFriends();
		}

		private void OnFriendsInvitedCallback( IList<string> invitedFriends )
		{
			OnFriendsInvited.Fire(invitedFriends);
		}

		/// <summary>
		/// Clearing marks each command as cleared, so a late SDK reply that calls CallComplete on
		/// it does nothing and cannot advance the queue.
		/// </summary>
		void ClearAllCommands()
		{
			if( mCurCommand != null )
			{
				mCurCommand.Clear();
				mCurCommand = null;
			}

			if( mCommands != null )
			{
				foreach( SNBaseCommand cmd in mCommands)
				{
					cmd.Clear();
				}

				mCommands.Clear();
			}
		}

		/// <summary>
		/// The started event fires only when the queue goes from idle to busy: the new command is
		/// the only one queued and none is running.
		/// </summary>
		protected void AddCommand( SNBaseCommand newCommand )
		{				
			mCommands.Enqueue( newCommand );
			if( mCommands.Count == 1 && mCurCommand == null )
			{
				OnLoadingStarted.Fire();
			}
			CheckCommandQueue();
		}

		void CheckCommandQueue()
		{
			if( mCurCommand == null && mCommands.Count > 0 )
			{
				// mCurCommand is set before Run because commands such as SNCallbackCommand
				// complete inside Run, and the completion handler must already see them as
				// current. For example, with one callback command added to an idle queue, Started
				// fires, Run completes it, mCurCommand returns to null, the queue is empty so
				// Finished fires, and all of this happens before AddCommand returns.
				mCurCommand = mCommands.Dequeue();
				mCurCommand.Run();
			}
		}

		void OnCommandComplete( SNBaseCommand completedCommand )
		{
			// Reached when a command's callback reset the network: CallComplete passed its cleared
			// check before the callback cleared the command, so the event still fires with nothing
			// current.
			if( mCurCommand == null )
			{
				UnityEngine.Debug.LogWarning("[SNBaseNetwork] looks like Reset() called from the command callback");
				return;
			}

			// Completions from other networks' commands, or from any command that is not current
			// here, are ignored.
			if( completedCommand != mCurCommand )
			{
				return;
			}

			mCurCommand = null;
			if( mCommands.Count == 0 )
			{
				OnLoadingFinished.Fire();
			}
			CheckCommandQueue();
		}
	}
}
