using System.Collections.Generic;
using Common.Managers;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Prices of the shop's items, and which of them the player owns.
    /// </summary>
    public class ShopManager : Manager
    {
        [System.Serializable]
        public class ItemPrice
        {
            public string id;
            public int price;
        }

        public List<ItemPrice> prices = new List<ItemPrice>();

        /// <summary>
        /// An item is owned once saved as bought; an item priced 0 is owned from the start.
        /// </summary>
        public bool Owns(string itemId)
        {
            return PlayerPrefs.GetInt("bought-" + itemId, 0) == 1 || GetPrice(itemId) == 0;
        }

        /// <summary>
        /// -1 for an item that is not for sale.
        /// </summary>
        public int GetPrice(string itemId)
        {
            foreach (var item in prices)
            {
                if (item.id == itemId)
                {
                    return item.price;
                }
            }
            return -1;
        }
    }
}
