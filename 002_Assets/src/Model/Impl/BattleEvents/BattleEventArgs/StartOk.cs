/*
 * Holds a start confirmation carrying only an id. long.MinValue is the GetInt64 default and marks
 * the id as absent, so a missing id throws; a payload whose id really equals long.MinValue is
 * rejected the same way.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.BattleEventArgs
{
    public class StartOk : IStartOk
	{

		public StartOk([NotNull] IObject obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			id = obj.GetInt64("id", long.MinValue);
			if (id == long.MinValue)
				throw new ArgumentException("Id not set", "obj");
		}

		#region IStartOk implementation

		public long id { get; private set; }

		#endregion
	}
}
