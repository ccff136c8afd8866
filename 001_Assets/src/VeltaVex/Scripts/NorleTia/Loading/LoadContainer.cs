/*
 * Combines several child loaders into one loader. It is done only when every child is done, and
 * its progress is a weighted average of the children's progress. Each child's completion
 * unsubscribes that child and raises the container's OnLoaded once all are done. Subclasses decide
 * how the children are started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NorleTia.Loading
{
	public abstract class LoadContainer : ILoader
	{
		protected readonly List<ILoader> _waitObjects;
		private readonly List<float> _weights;
		private readonly float _sumWeight;

		public LoadContainer(IList<ILoader> waitObjects, List<float> weights = null)
		{
			// Copies the caller's list, so later edits to that list don't change which children
			// are tracked.
			_waitObjects = new List<ILoader>(waitObjects);
			foreach (ILoader loader in _waitObjects)
			{
				loader.OnLoaded += OnObjectLoaded;
			}
			if (weights == null)
			{
				_weights = new List<float>(_waitObjects.Count);
				for (int i = 0; i < _waitObjects.Count; i++)
				{
					_weights.Add(1f);
				}
			}
			else
			{
				// A supplied list is kept by reference and needs an entry for each child, because
				// progress indexes it by child position.
				_weights = weights;
			}
			_sumWeight = 0f;
			for (int j = 0; j < _weights.Count; j++)
			{
				_sumWeight += _weights[j];
			}
		}

		public void Dispose()
		{
			foreach (var loader in _waitObjects)
			{
				loader.OnLoaded -= OnObjectLoaded;
				loader.Dispose();
			}
		}

		public abstract void StartLoad();

		public event Action<ILoader> OnLoaded;
		public bool isDone
		{
			get { return _waitObjects.All(o => o.isDone); }
		}

		public float progress
		{
			get
			{
				float result = 0f;
				for (int i = 0; i < _waitObjects.Count; i++)
				{
					result += _waitObjects[i].progress * _weights[i];
				}
				// With weights 1 and 3 and child progress 1 and 0, the result is (1*1 + 0*3) / 4 =
				// 0.25.
				return result / _sumWeight;
			}
		}

		protected virtual void OnObjectLoaded(ILoader obj)
		{
			obj.OnLoaded -= OnObjectLoaded;
			if (isDone)
			{
				OnLoaded.Fire(this);
			}
		}
	}
}
