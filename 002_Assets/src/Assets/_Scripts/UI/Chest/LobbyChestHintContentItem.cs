/*
 * Shows one line of chest hint content: either a card rarity with text, or a money amount with a
 * soft or hard currency icon.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Chest {
    public class LobbyChestHintContentItem : MonoBehaviour {
        public GameObject[] rarity;
        public GameObject softIcon;
        public GameObject hardIcon;
        public UILabel description;

        public void Set(int rarityIndex, string text) {
            for (var i = 0; i < rarity.Length; ++i) {
                // rarityIndex is one-based: 2 shows only rarity[1], while 0 or a value past the
                // array hides every rarity object.
                rarity[i].SetActive(rarityIndex - 1 == i);
            }
            softIcon.SetActive(false);
            hardIcon.SetActive(false);

            description.text = text;
        }

        public void SetMoney(int count, bool hard) {
            foreach (var i in rarity) {
                i.SetActive(false);
            }
            hardIcon.SetActive(hard);
            softIcon.SetActive(!hard);

            description.text = count.ToString();
        }
    }
}
