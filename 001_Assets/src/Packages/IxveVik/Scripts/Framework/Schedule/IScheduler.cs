/*
 * Takes an event time list to schedule.
 */
namespace NorleTia.Schedule
{
    public interface IScheduler
    {
        void Schedule(EventTimeList list);
    }
}
