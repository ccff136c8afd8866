namespace Model
{
	public enum GameViews
    {
        _None,
        Undefined,
        Loading,
        Journey,
        MainMenu,
        Battle
    }
}
