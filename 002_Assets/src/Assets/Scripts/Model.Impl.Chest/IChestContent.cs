/*
 * A marker interface for chest content; it declares no members.
 */
namespace Model.Chest
{
	public interface IChestContent
	{
	}
}
