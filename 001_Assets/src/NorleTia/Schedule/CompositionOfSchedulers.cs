using System.Collections.Generic;

namespace NorleTia.Schedule
{
	/// <summary>
	/// Композиция из планировщиков, позволяющая применять планировку из симметричного планировщика к листу из планировщиков.
	/// </summary>
	public sealed class CompositionOfSchedulers : IScheduler
	{
#region IScheduler
		/// <summary>
		/// Runs in the order added on the same list, so each scheduler sees the times written by
		/// the previous one.
		/// </summary>
		public void Schedule(EventTimeList eventTimeList)
		{
			_list.ForEach(s => s.Schedule(eventTimeList));
		}
#endregion
		public void Add(IScheduler s)
		{
			_list.Add(s);
		}

		private readonly List<IScheduler> _list = new List<IScheduler>();
	}
}
