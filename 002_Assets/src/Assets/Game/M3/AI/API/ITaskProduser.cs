/*
 * Raises OnTask for each task it produces.
 */
using System;

namespace M3.AI.API {
	public interface ITaskProduser {
		event Action<ITask> OnTask;
	}
}
