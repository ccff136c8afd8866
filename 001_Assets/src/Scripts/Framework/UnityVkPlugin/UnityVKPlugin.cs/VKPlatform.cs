/*
 * Bridge to the VK social network API. Init takes an app id and permissions, Authorize asks for
 * permissions, and ForceLogout ends the session. Request and OpenShareDialog take an integer
 * request id from the caller, and the API response, API error and share result events also carry
 * an integer, so callers can pair each answer with its call. Token, init and auth events report
 * status along with the access token.
 */
using System;
using System.Collections.Generic;

namespace UnityVKPluginNS
{
    public interface IVKPlatform
    {
        event Action<VKAccessToken> OnTokenHasExpired;
        event Action<VKAccessToken> OnReceivedNewToken;
        event Action<int, VKResponse> OnApiResponse;
        event Action<int, VKError> OnApiError;
        event Action<int, VKShareDialogResult> OnShareDialogResult;
        event Action<bool, VKAccessToken> OnInitComplete;
        event Action<bool, VKAccessToken> OnAuthComplete;

        void Init(string appID, string[] permissions);
        void ForceLogout();
        void Authorize(string[] permissions);
        void Request(string method, IDictionary<string, string> parameters, int requestID);
        void OpenShareDialog(IDictionary<string, string> parameters, int requestID);

        bool InstaledFromCatalog { get; }
    }
}
