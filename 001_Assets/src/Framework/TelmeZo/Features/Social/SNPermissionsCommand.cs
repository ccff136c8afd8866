/*
 * Checks that the requested permissions are granted before later queued commands run. A subclass
 * adds each granted permission and calls OnRequestCompleted, which completes when all are present
 * and otherwise runs a login for the same permissions, completing when that login returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorleTia.Social
{
	public abstract class SNPermissionsCommand : SNBaseCommand
	{
		HashSet<string> 	mAllowedPermissions;
		string[]			mPermissionsForChecking;
		SNBaseCommand		mLoginCommand;

		ISNBaseFactory		mFactory;

		public SNPermissionsCommand( string[] perms, ISNBaseFactory factory )
		{
			mPermissionsForChecking	 = perms;
			mFactory				 = factory;
		}

		protected override void OnClear ()
		{
			mFactory				= null;
			mAllowedPermissions     = null;
			mPermissionsForChecking = null;

			if( mLoginCommand != null )
			{
				mLoginCommand.Clear();
				mLoginCommand = null;
			}
		}

		protected override void OnComplete ()
		{
		}

		protected void OnRequestCompleted()
		{
			if( isCleared ) { return; }
			if( IsAllPermissionAllowed() )
			{
				CallComplete();
			}
			else
			{
				mLoginCommand = mFactory.GetLogin( OnLoginComplete, mPermissionsForChecking );
				// Marked internal so the login's completion does not advance the network queue;
				// this command stays current until OnLoginComplete completes it.
				mLoginCommand.MarkAsInternal();
				mLoginCommand.Run();
			}
		}

		protected void AddPermission( string perm )
		{
			if( mAllowedPermissions == null )
			{
				mAllowedPermissions = new HashSet<string>();
			}

			mAllowedPermissions.Add( perm );
		}

		void OnLoginComplete(string token)
		{			
			CallComplete();
		}

		bool IsAllPermissionAllowed()
		{
			// If no permission was recorded, the check counts as not allowed, so a login follows.
			if( mAllowedPermissions == null ) { return false; }
			foreach( string perm in mPermissionsForChecking )
			{
				if( !mAllowedPermissions.Contains( perm ) )
				{
					return false;
				}
			}
			return true;
		}
	}
}
