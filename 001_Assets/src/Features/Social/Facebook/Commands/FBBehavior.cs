/*
 * Binds the generic command-queue network to the Facebook SDK. It supplies the Facebook command
 * factory and permissions, and reads initialization, login and token state straight from the SDK,
 * so the base class can skip init or login when they are already done.
 */
using System;
using UnityEngine;

using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBBehavior : SNBaseNetwork
	{
        /// <summary>
        /// A null argument falls back to the default Facebook permission set.
        /// </summary>
        public FBBehavior(SNCommandPermissions customPermissions = null)
            : base(new FBCommandFactory(), customPermissions ?? new FBCommandPermissions())
        {
        }

	    protected override bool initialized
	    {
	        get { return FB.IsInitialized; }
	    }

	    public override bool isSessionValid
	    {
	        get { return FB.IsLoggedIn; }
	    }

	    public override bool isRealNetwork
	    {
	        get { return true; }
	    }

	    public override string accessToken
	    {
	        get { return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.TokenString : null; }
	    }

	    public void GetUserCurrency(Action<NorleTia.Social.Facebook.FBUserCurrency> onComplete)
		{
			AddCommand(new NorleTia.Social.Facebook.FBUserCurrencyCommand( onComplete ));
		}

		public override string name {
			get{
				return "fb";
			}
		}
	}
}
