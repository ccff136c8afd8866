/*
 * Base for friend-data commands: a subclass adds each friend with Add and then completes, and
 * OnComplete hands the gathered list to the caller. The list starts empty, so a run that adds
 * nobody delivers an empty list, not null.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social
{
	public abstract class SNFriendsDataCommand : SNBaseCommand
	{	
		private Action<IList<SNFriendData>> _onComplete;
		private List<SNFriendData>			_friends = new List<SNFriendData>();
		
		public SNFriendsDataCommand(Action<IList<SNFriendData>> onComplete)
		{
			_onComplete			= onComplete;
		}
		
		
		
		protected override void OnClear()
		{
			_onComplete = null;
		}
		
		protected override void OnComplete()
		{
			_onComplete(_friends);
		}

		protected void Add( SNFriendData friend )
		{
			if( _friends == null )
			{
				_friends = new List<SNFriendData>();
			}

			_friends.Add( friend );
		}
	}
}
