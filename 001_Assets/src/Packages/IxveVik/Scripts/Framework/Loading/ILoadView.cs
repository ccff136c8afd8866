/*
 * View that shows a loader's progress and can be hidden.
 */
namespace NorleTia.Loading
{
    public interface ILoadView
    {
        void ShowProgress(ILoader loadObj);
        void Hide();
    }
}
