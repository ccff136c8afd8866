/*
 * A partial Match3 turn plus its resulting state and a bot flag.
 */
namespace Model
{
	public interface IUserMatch3FinalTurn : IUserMatch3PatrialTurn
    {
        IMatch3State resultingState { get; }

        bool isBot { get; }
    }
}
