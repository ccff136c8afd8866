/*
 * Drives one prize slot in the chest-opening animation. Setup stores the content and proxy and
 * resets isOpened, and must run before ShowBag. ShowBag chooses the animator's itemType from the
 * content type and faction, fills the card elements for card content, and opens hard currency at
 * once. OnBagPressed works only when a proxy is set: it reveals the contents and then tells the
 * proxy. ShowContents fires the reveal trigger, shows a count label for non-card content, plays a
 * sound chosen by novelty or rarity, and marks the item opened.
 */
using System.Collections.Generic;
using System.Linq;
using Audio;
using NorleTia;
using Model;
using Model.Chest;
using Model.Impl.Chest;
using UI.Battle;
using UI.Battle.UnitCard;
using UI.Components;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.OpenChest
{
    public class ChestPrizeItem : MonoBehaviour
    {
        #region public classes
        [System.Serializable]
        public class AnimatorParamByFaction
        {
            /// <summary>
            /// Maps a faction id to the itemType value used for card bags of that faction.
            /// </summary>
            public int factionid;
            public int animatorParameterValue;
        }
        #endregion

        #region public fields and properties
        public List<AnimatorParamByFaction> factionsParams;  
        public UnitCardElement[] cardElements;
        public UnitCardColorDemands colorDemandsElement;
        public Animator animator;
        public UILabel Count;
        #endregion

        #region main logic 
        private ChestPrizeItemProxy _chestPrizeItemProxy;
        #endregion      

        private ChestContent _content;

        public bool isOpened { get; private set; }

        [InspectorButton]
        public void ShowBag()
        {
            // _content comes from Setup, so calling ShowBag before Setup fails here.
            animator.SetInteger("itemType", GetAnimParamByContentType(_content.ChestContentType));

            if (_content.isCard && _content.Card != null)
            {
                UnitCardData cardInfo = new UnitCardData(_content.Card);
                // Card amount and the new marker come from the content, not from the card itself.
                cardInfo.amount = _content.Count;
                cardInfo.newMarkerOn = _content.isNovelty;
                cardElements.ForEach(x => x.Setup(cardInfo));
            }
            isOpened = false;
            
            if(_content.ChestContentType==ChestContentTypes.HardCurrency)
            {
                // Hard currency skips the tap and goes straight through OnBagPressed, which also
                // notifies the proxy.
                OnBagPressed();
            }            
        }

        public void ShowContents()
        {
            animator.SetTrigger("onElemntTap");
            Count.text = _content.Count.ToString();
            // The label shows only for non-card content with a positive count. Soft currency with
            // count 50 shows "50", while a card with count 3 hides it because the card elements
            // already show the amount.
            Count.gameObject.SetActive(!_content.isCard && _content.Count > 0);

            if (_content.isCard)
            {
				// A novelty card always plays the new-card sound, whatever its rarity.
				if (_content.isNovelty)
				{
                    M3AudioController.PlayEvent(EAudioEventTag.NewCardTurn);
				}
				else
				{
					// Rarities 0 to 3 each have a sound; any other value plays nothing.
					switch (_content.Card.rarity) {
						case 0:
                                M3AudioController.PlayEvent(EAudioEventTag.CardTurn);
							break;
						case 1:
                                M3AudioController.PlayEvent(EAudioEventTag.RareCardTurn);
							break;
						case 2:
                                M3AudioController.PlayEvent(EAudioEventTag.EpicCardTurn);
							break;
						case 3:
                                M3AudioController.PlayEvent(EAudioEventTag.LegendaryCardTurn);
							break;
					}
				}
            }    
            isOpened = true;            
        }

        public void Setup(ChestContent content, UnitFactory unitFactory, ChestPrizeItemProxy chestPrizeItemProxy)
        {
            isOpened = false;
            _content = content;
            _chestPrizeItemProxy = chestPrizeItemProxy;
        }

        [InspectorButton]
        public void OnBagPressed()
        {
            // Without a proxy the tap is ignored and the contents stay hidden.
            if (_chestPrizeItemProxy == null)
            {
                return;
            }
            ShowContents();
            _chestPrizeItemProxy.OnBagPressed();
        }
                
        private int GetAnimParamByContentType(ChestContentTypes type)
        {
            switch (type)
            {
                case ChestContentTypes.Card:
                case ChestContentTypes.ManyCards:
                    // Card bags use the faction's configured value, or 1 when no entry matches the
                    // card's faction.
                    AnimatorParamByFaction param = factionsParams.FirstOrDefault(x => x.factionid == _content.Card.factionId);
                    if (param != null)
                    {
                        return param.animatorParameterValue;
                    }
                    return 1;
                case ChestContentTypes.HardCurrency:
                    // Hard currency maps to 4 and soft currency to 3; every other type falls to 0.
                    return 4;
                case ChestContentTypes.SoftCurrency:
                    return 3;
                default:
                    return 0;
            }       
        }   

    }
}
