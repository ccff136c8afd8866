/*
 * Must or Optional update; Must is zero and so the default value.
 */
namespace Model.News
{
    public enum UpdateType
    {
        Must,
        Optional
    }
}
