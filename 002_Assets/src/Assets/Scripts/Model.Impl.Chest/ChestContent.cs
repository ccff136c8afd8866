/*
 * Describes one item granted from a chest: its content type, an optional card, a count and a
 * novelty flag, plus two flags derived from the type; Serializable lets Unity store the public
 * fields.
 */
using System;
using M3;
using Model.Chest;
using UnityEngine;

namespace Model.Impl.Chest
{
	[Serializable]
    public sealed class ChestContent : IChestContent
    {
	    public IUnitInfo Card;
	    public ChestContentTypes ChestContentType;
	    public int Count;

		public bool isCountable
		{
			get
			{
				switch (ChestContentType)
				{
					// ManyCards is both countable and a card, so the two derived flags overlap for
					// that type only.
					case ChestContentTypes.ManyCards:
					case ChestContentTypes.SoftCurrency:
					case ChestContentTypes.HardCurrency:
						return true;

				}
				return false;
			}
		}

        public bool isNovelty;

		public bool isCard
		{
			get
			{				
				switch (ChestContentType)
				{
					case ChestContentTypes.ManyCards:
					case ChestContentTypes.Card:
						return true;
					default:
						return false;
				}
			}
		}

        public void Validate()
        {
        }
    }
}
