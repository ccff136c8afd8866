/*
 * Shared helpers that turn Facebook SDK results into dictionaries and lists for the command
 * classes. TestForErrors logs and reports any result error, and GetResultDict and GetDataArray
 * return null when it fails. TryGetNextPagingQuery builds the query for the next page of a paged
 * Graph response.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public static class FBParseUtils
	{				
		public static bool TestForErrors (IResult result)
		{
			// A null result counts as error-free and returns true. Only a non-empty Error string
			// fails.
			if (result != null && !string.IsNullOrEmpty (result.Error)) {
				string error = TryGetErrorMessage (result);
				Log.Error ("[FBParseUtils] Error: {0}", error);
				
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Returns a plain string error, or the message inside an error object. Falls back to the
		/// raw response text when neither is present.
		/// </summary>
		private static string TryGetErrorMessage (IResult result)
		{
			if (!result.ResultDictionary.ContainsKey ("error")) {
				return result.RawResult;
			}
			
			object errorData = result.ResultDictionary["error"];
			if (errorData is string) {
				return (string)errorData;
			}
			
			var errorDict = (IDictionary<string, object>)errorData;
			if (!errorDict.ContainsKey ("message")) {
				return result.RawResult;
			}
			
			return (string)errorDict["message"];
		}

		public static IDictionary<string, object> GetResultDict (IResult result)
		{
			if (!TestForErrors (result)) {
				return null;
			}
			
			return result.ResultDictionary;
		}

		public static FBResultDataWrapper.BaseData GetWrapResultDict (IResult result)
		{
			return FBResultDataWrapper.Wrap(GetResultDict (result));
		}

		public static IList<object> GetDataArray (IResult result)
		{
			var resultDict = GetResultDict (result);
			if (resultDict == null) {
				return null;
			}
			
			object value;
			if (resultDict.TryGetValue("data", out value)) {
				// A data value that is not a list also yields null.
				return value as IList<object>;
			} else {
				return null;
			}
		}

		/**
		 * Parse response for Graph API methods like me/invitable_friends, me/friends, 
		 * https://developers.facebook.com/docs/graph-api/using-graph-api/#pagingcursors
		 */
		public static bool TryGetNextPagingQuery(string baseQuery, IResult prevResult, out string nextQuery)
		{
			nextQuery = string.Empty;

			var data = GetResultDict(prevResult);
			
			object paging;
			if (data == null || !data.TryGetValue ("paging", out paging)) {
				return false;    
			}

			var pagingDict = (IDictionary<string, object>)paging;
			if (!pagingDict.ContainsKey ("next") || !pagingDict.TryGetValue ("cursors", out paging)) {
				return false;    
			}

			var cursors = (IDictionary<string, object>)paging;
			string after;
			if (!cursors.TryGetStringValue("after", out after)) {
				return false;    
			}

			// Appends the after cursor to the base query. For example, base me/invitable_friends?
			// and cursor ABC give me/invitable_friends?&after=ABC.
			nextQuery = string.Format("{0}&after={1}", baseQuery, after);
			return true;
		}
	}
}
