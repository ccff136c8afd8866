using NorleTia.Data;

namespace NorleTia.Analytics
{
    /// <summary>
    /// Интерфейс трекера событий.
    /// </summary>
    public interface IGameEventsTracker
    {
        /// <summary>
        /// Parameters come as an IParcel, split into string, integer, real and nested maps.
        /// </summary>
        void LogEvent(string eventName, IParcel parameters);
    }
}
