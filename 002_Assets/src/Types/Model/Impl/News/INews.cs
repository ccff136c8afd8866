/*
 * A news item: message text, a URL to follow and the app update type.
 */
namespace Model.News
{
    public interface INews
    {
        string message { get; }
        string urlToFollow { get; }
        UpdateType appUpdateType { get; }
    }
}
