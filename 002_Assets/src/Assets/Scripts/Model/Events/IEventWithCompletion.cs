/*
 * An event that can be told it has completed.
 */
namespace Model.Events
{
    public interface IEventWithCompletion
    {
        void OnCompleted();
    }
}
