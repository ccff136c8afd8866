/*
 * Asset holding the three funnel endpoint URLs as strings. GetFunnelApi turns them into a new
 * InitializationFunnelApi on each call, so callers may change its URIs without touching the asset;
 * an empty or malformed string makes that call throw UriFormatException.
 */
using Funnel;
using UnityEngine;

namespace Model.Impl
{
    [CreateAssetMenu(fileName = "InitializationFunnelApiSettings", menuName = "M3/InitializationFunnelApiSettings")]
    public class InitializationFunnelApiSettings : ScriptableObject
    {
        public string finishApiUri;
        
        public string startApiUri;
        
        public string stepApiUri;

        public InitializationFunnelApi GetFunnelApi()
        {
            return new InitializationFunnelApi
            {
                finishApiUri = new System.Uri(finishApiUri),
                startApiUri = new System.Uri(startApiUri),
                stepApiUri = new System.Uri(stepApiUri)
            };
        }
    }
}
