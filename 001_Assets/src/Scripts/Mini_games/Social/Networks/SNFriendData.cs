/*
 * Immutable friend record whose id, first name, last name and photo URL are set once in the
 * constructor.
 */
namespace NorleTia.Social
{
	public class SNFriendData
	{
		public readonly string id;
		public readonly string firstName;
		public readonly string lastName;
		public readonly string photoURL;

		public SNFriendData(string id, string firstName, string lastName, string photoURL)
		{
			this.id = id;
			this.firstName = firstName;
			this.lastName = lastName;
			this.photoURL = photoURL;
		}
	}
}
