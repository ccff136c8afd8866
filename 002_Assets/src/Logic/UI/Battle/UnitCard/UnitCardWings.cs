using JetBrains.Annotations;
using UnityEngine;

namespace UI.Battle.UnitCard
{
	/// <summary>
	/// Крылышки юнита. <see cref="_lastValue"/> - необходимо для того, чтобы при активирования game object'а,
	/// мы проверили на каких крыльях юнит летает
	/// </summary>
	public class UnitCardWings : UnitCardElement
	{
		public string BoolName = "wings";
		[CanBeNull]
		public Animator Animator;


		private bool? _lastValue;

		[UsedImplicitly]
		private void OnEnable()
		{
			if (_lastValue == null) return;
			EnableWings(_lastValue.Value);
		}

		public override void Setup(UnitCardData cardData)
		{
			var unitInfo = cardData.info;
			var isFly = unitInfo.boardMove == Model.UnitBoardMove.Fly;
			// Stored even while the object is inactive, so OnEnable can apply it once the card is
			// shown.
			_lastValue = isFly;
			
			if (Animator == null)
			{
				// Without an Animator this toggles the object itself, so it must run even while
				// inactive.
				EnableWings(isFly);
				return;
			}

			// The Animator path waits for OnEnable, which reapplies _lastValue.
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			
			EnableWings(isFly);
		}

		private void EnableWings(bool enable)
		{
			if (Animator != null)
			{
				Animator.SetBool(BoolName, enable);
			}
			else
			{
				gameObject.SetActive(enable);
			}
			
		}
	}
}
