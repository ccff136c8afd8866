/*
 * Container that starts every child at once, in list order, and leaves completion and progress to
 * the base container.
 */
using System.Collections.Generic;

namespace NorleTia.Loading
{
	public class ParallelLoadContainer : LoadContainer
	{
		public ParallelLoadContainer(IList<ILoader> waitObjects, List<float> weights = null) : base(waitObjects, weights)
		{
		}

		public override void StartLoad()
		{
			_waitObjects.ForEach(o => o.StartLoad());
		}
	}
}
