using NorleTia;
using JetBrains.Annotations;

namespace NorleTia.ObjectState
{
	/// <summary>
	/// Intended use: RememberState, then SetToDesiredState, then RestoreState to undo.
	/// </summary>
	public abstract class EntityState
	{
		/// <summary>
		/// Запоминает состояние.
		/// </summary>
		public abstract void RememberState();
		/// <summary>
		/// Восстанавливает состояние.
		/// </summary>
		public abstract void RestoreState();
		/// <summary>
		/// Задает состояние, лежащее в основе данного конкретного состояния.
		/// </summary>
		public abstract void SetToDesiredState();
	}
}
