/*
 * Shows each pack item whose interval contains the given count and hides every other item.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Components
{
    public class CardsPack : MonoBehaviour
    {
        public List<PackItem> items;


        public void SetCount(int count)
        {
            for (var i = 0; i < items.Count; i++)
            {
                items[i].packGo.SetActive(items[i].interval.IsInRange((count)));
            }
        }        
    }
}
