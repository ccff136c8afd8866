/*
 * Holds one hint message with its group, code, id and text, read from a server object; Undefined
 * is passed as the group's default.
 */
using NorleTia;

namespace Model.Impl.Catalog
{
	public class UnitMessage : IUnitMessage
	{
		public UnitMessage(IObject obj)
		{
		    group = obj.GetEnum("group", MessageGroup.Undefined);
			code = obj.GetString("code");
			id = obj.GetInt("id");
			message = obj.GetString("message");
		}

	    public MessageGroup group { get; private set; }
		public string code { get; private set; }
		public int id { get; private set; }
		public string message { get; private set; }
	}
}
