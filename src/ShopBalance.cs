/*
 * Indexes shop item balances by name. Among entries that share a name, the first one added wins,
 * and later duplicates are ignored. GetItem returns null for an unknown name instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;


public class ShopBalance
{
    public Dictionary<string, ShopItemBalance> items;

    public ShopBalance( ShopItemBalance[] itemsList )
    {
        items = new Dictionary<string, ShopItemBalance>();
        for( int i = 0; i < itemsList.Length; i++)
        {
            AddItem(itemsList[i] );
        }
    }

    public void AddItem(ShopItemBalance item )
    {
        if (!items.ContainsKey(item.name))
        {
            items.Add(item.name, item);

        }
    }

    public ShopItemBalance GetItem(string name )
    {
        if (items.ContainsKey(name))
        {
            return items[name];
        }
        return null;
    }
}
