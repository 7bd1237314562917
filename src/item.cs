/*
 * Plain data pairing an item kind from a three-value enum with an amount.
 */
using UnityEngine;

public class item
{
    public enum ItemType
    {
        Halfeatenapple,
        Cartrunkkeys,
		Doorkey
    }
    public ItemType itemType;
    public int amount;
}
