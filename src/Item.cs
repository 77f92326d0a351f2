/*
 * A pooled object tagged with the item type it stands for.
 */
using UnityEngine;

public class Item : PoolableObject
{
    public ItemTypes myitemType;
}
