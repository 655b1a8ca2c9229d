/*
 * Serializable record of a shop item's name, price and value; ToString adds rich-text color tags
 * for log output.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopItemBalance 
{
    public string name;
    public int price;
    public float value;

    public override string ToString()
    {
        return string.Format("<color=green>ShopItem</color> Name:<color=yellow>{0}</color> Price:<color=yellow>{1}</color> Value:<color=yellow>{2}</color>", name, price, value);
    }
}
