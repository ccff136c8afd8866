/*
 * Any view whose displayed text can be read and set.
 */
namespace NorleTia.Text
{
    public interface ITextView
    {
        string text { get; set; }
    }
}
