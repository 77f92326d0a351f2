/*
 * An asset that holds a list of InfoTip entries and is created from the asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ToolTips")]
public class ToolTips : ScriptableObject
{
    public List<InfoTip> TOOLTIPS;
}
