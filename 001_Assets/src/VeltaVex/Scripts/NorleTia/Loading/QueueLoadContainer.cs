/*
 * Container that runs its children one after another. StartLoad starts the first child, and each
 * child's completion advances the index and starts the next child until none remain.
 */
using System.Collections.Generic;

namespace NorleTia.Loading
{
	public class QueueLoadContainer : LoadContainer
	{
		private int _curLoadIndex;

		public QueueLoadContainer(IList<ILoader> waitObjects, List<float> weights = null) : base(waitObjects, weights)
		{
		}

		public override void StartLoad()
		{
			_waitObjects[0].StartLoad();
		}

		protected override void OnObjectLoaded(ILoader obj)
		{
			base.OnObjectLoaded(obj);
			_curLoadIndex++;
			if (_curLoadIndex < _waitObjects.Count)
			{
				_waitObjects[_curLoadIndex].StartLoad();
			}
		}
	}
}
