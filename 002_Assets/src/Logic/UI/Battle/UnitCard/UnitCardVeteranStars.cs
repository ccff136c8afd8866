/*
 * Shows the star row for veteran units; a Veteran effect lights all stars, otherwise the remaining
 * count decides.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UI.Battle.UnitCard
{
	public class UnitCardVeteranStars : UnitCardElement
	{
		public GameObject[] stars;

		public override void Setup(UnitCardData cardInfo)
		{
			bool flag = cardInfo.effects.Any((x) => x.type == Model.EffectTypes.Veteran);
			gameObject.SetActive(flag || cardInfo.veteranoRemain != null || cardInfo.info.isVeteran);
			for (int i = 0; i < stars.Length; i++)
			{
				// With 3 stars and remain 1, stars 0 and 1 light (3>1, 2>1), star 2 does not.
				stars[i].SetActive(flag || (cardInfo.veteranoRemain != null && stars.Length - i > cardInfo.veteranoRemain.Value));
			}
		}

		public void EnableAllStars()
		{
			gameObject.SetActive(true);
			
			stars.ForEach(x => x.SetActive(true));
		}
	}
}
