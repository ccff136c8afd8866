/*
 * News entry read from a server object, mapping "header", "text" and "shortcut" to title, message
 * and urlToFollow. The update type is read with UpdateType.Must as its fallback.
 */
using NorleTia;
using Model.News;

namespace Model.Impl.News
{
    public class NewsItem : INews
    {
        public NewsItem(IObject obj)
        {
            title = obj.GetString("header");
            message = obj.GetString("text");
            urlToFollow = obj.GetString("shortcut");
            appUpdateType = obj.GetEnum("update", UpdateType.Must);
        }

        public string title { get; private set; }
        public string message { get; private set; }
        public string urlToFollow { get; private set; }
        public UpdateType appUpdateType { get; private set; }
    }
}
