/*
 * A unit message: its group, its lookup code and the message text.
 */
namespace Model
{
	public interface IUnitMessage
	{
	    MessageGroup group { get; }
		string code { get; }
		string message { get; }
	}
}
