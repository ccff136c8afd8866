/*
 * The views the game can show, with Undefined as zero.
 */
namespace Model
{
	public enum GameViews
    {
        Undefined,
        Loading,
        Journey,
        MainMenu,
        Battle
    }
}
