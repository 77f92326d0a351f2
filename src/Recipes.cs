/*
 * Recipe data stored as a ScriptableObject asset. Each entry lists input item types with amounts
 * and names one output item type; Converter reads it.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class itemTypeAmount
{
    public int Amount;
    public ItemTypes typeOfItem;
}
[System.Serializable]
public class BluePrintItem
{
    public List<itemTypeAmount> Input;
    public ItemTypes  Output;
}
[CreateAssetMenu(fileName = "respepies", menuName = "ScriptableObject")]
public class Recipes : ScriptableObject
{
    public List<BluePrintItem> Respies;
}
