/*
 * Fills a grid with card views for one currency type, taken from the given list. The title comes
 * from the locale key "ET_" plus that type.
 */
using System.Collections.Generic;
using UI.Lobby;
using UnityEngine;


namespace UI.Bank
{
    public class BankGroupOfCards : MonoBehaviour
    {
        public UILabel title;
        public UIGrid cardsGrid;

        public void Set(LobbyBankItem.BankCardPrefabConfig cardPrefabConfig, List<Model.Bank.IBankCard> cards,
            System.Action<int> onTap, Model.IGameModel model)
        {
            // Old cards are removed first, so repeated calls do not stack cards.
            cardsGrid.transform.ClearChildren();
            title.text = Locale.GetText("ET_" + cardPrefabConfig.type);
            for (int i = 0; i < cards.Count; ++i)
            {
                // Cards of any other type are skipped, so one list can feed several groups.
                if (cards[i].cardType != cardPrefabConfig.type)
                {
                    continue;
                }
                var card = cardsGrid.gameObject.AddChild(cardPrefabConfig.cardPrefab);
                card.gameObject.SetActive(true);
                card.Set(cards[i], onTap, model);
            }
            // Asks the grid to lay out the newly added cards.
            cardsGrid.repositionNow = true;
        }
    }
}
