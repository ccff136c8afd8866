/*
 * Plain record of a social network user's profile fields, with a validity check and a helper that
 * replaces null strings with empty ones.
 */
using System;

namespace NorleTia.Social
{
	public class SNUserData
	{
		public string id;
		public string firstName;
		public string lastName;
		public bool male;
		public string email;
		public string photoURL;
		public string pageURL;
		public string birthday;
		public string timezone;
		public string locale;

		public SNUserData()
		{}

		public bool IsInvalid()
		{
			// Only firstName decides validity: a user with an id but no first name counts as
			// invalid.
			return string.IsNullOrEmpty(firstName);
		}
		
		public void SetNullStringsToEmpty()
		{
			// Covers every string field; male is a bool and needs no such step.
			StringUtils.SetNullToEmpty(ref id);
			StringUtils.SetNullToEmpty(ref firstName);
			StringUtils.SetNullToEmpty(ref lastName);
			StringUtils.SetNullToEmpty(ref email);
			StringUtils.SetNullToEmpty(ref photoURL);
			StringUtils.SetNullToEmpty(ref pageURL);
			StringUtils.SetNullToEmpty(ref birthday);
			StringUtils.SetNullToEmpty(ref timezone);
			StringUtils.SetNullToEmpty(ref locale);
		}

		public override string ToString()
		{
			return String.Format("id={0},firstName={1},lastName={2},male={3},email={4},photoURL={5},pageURL={6},birthday={7},timezone={8},locale={9}", id, firstName, lastName, male, email, photoURL, pageURL, birthday, timezone, locale);
		}
	}
}
