/*
 * A splitter building deals incoming items in turn to up to three conveyor belts next to it.
 * UpdateBuilding records each neighbouring belt that does not face into the splitter in a free
 * slot of _ConnectBelts and recounts MaxIndex. ReceiveItem forwards each item to slot BeltIndex, or
 * to the next slot whose belt accepts it, and then advances the index, wrapping at MaxIndex. The
 * AllowedToPassObject overloads report true when any connected belt would accept.
 */
using UnityEngine;

public class Spliter : Building
{
    #region PublicFields
    /// <summary>
    /// 3 connecting Belts
    /// </summary>
    public ConveyerBelt[] _ConnectBelts; 
    
    /// <summary>
    /// Item on the splitter
    /// </summary>
    public GameObject Item;

    /// <summary>
    /// Index of current belt
    /// </summary>
    public int BeltIndex;

    /// <summary>
    /// Max belts the spliter can hold
    /// </summary>
    public int MaxIndex; 
    #endregion

    #region Methods
    public override void Load()
    {
        base.Load();

        // Three slots, all null until neighbouring belts are attached through UpdateBuilding.
        _ConnectBelts = new ConveyerBelt[3];
    }
    /// <summary>
    /// Check if it has any allowed belt 
    /// </summary>
    /// <returns></returns>
    public override bool AllowedToPassObject()
    {
        //if it's powerd off it can't pass an object
        if (DataManager.Instance.PowerOff == true) return false;

        foreach (ConveyerBelt belt in _ConnectBelts)
        {
            if (belt == null) continue;

            //check if there's an allowed to pass belt
            if(belt.AllowedToPassObject())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Check if it can pass the item
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public override bool AllowedToPassObject(GameObject item)
    {
        foreach (ConveyerBelt belt in _ConnectBelts)
        {
            if (belt == null) continue;

            //check if there's an allowed to pass belt
            if (belt.AllowedToPassObject(item))
            {
                return true;
            }
        }
        return false;
    }

    public override void UpdateBuilding(Building _newneighbour)
    {
        base.UpdateBuilding(_newneighbour);

        //Make sure it's a coneyer belt
        if (!_newneighbour.GetComponent<ConveyerBelt>()) return;

        //If the next pos is not the front add it itno the belt pool
        if (GridData.pos != _newneighbour.GridData.pos + _newneighbour.FacingdDiretion)
        {
            //Check there is still room in the belts
            if (CheckIfCanFill() == true)
            {
                for (int i = 0; i < _ConnectBelts.Length; i++)
                {
                    if (_ConnectBelts[i] == null)
                    {
                        _ConnectBelts[i] ??= _newneighbour.GetComponent<ConveyerBelt>();
                        break;
                    }
                }
            }     
        }

        //Check Max of belts
        MaxIndex = 0;
        foreach (var belt in _ConnectBelts)
        {
            if (belt) MaxIndex++;
        }
    }

    //Receive Item
    public override void ReceiveItem(GameObject item)
    {
        //Set to zero if it's max
        if (BeltIndex >= MaxIndex) BeltIndex = 0;

        item.transform.position = transform.position;

        //Pass over belts that are gone or full
        for (int i = 0; i < _ConnectBelts.Length && !(_ConnectBelts[BeltIndex] && _ConnectBelts[BeltIndex].AllowedToPassObject(item)); i++)
        {
            BeltIndex = (BeltIndex + 1) % _ConnectBelts.Length;
        }

        //Set belt to index and go up
        if (_ConnectBelts[BeltIndex])
        {
            _ConnectBelts[BeltIndex].ReceiveItem(item);
        }
        BeltIndex++;
    }

    /// <summary>
    /// Check if the splitter has availlble belts
    /// </summary>
    /// <returns></returns>
    private bool CheckIfCanFill()
    {
        // True while at least one slot is still null.
        for (int i = 0; i < _ConnectBelts.Length; i++)
        {
            if (_ConnectBelts[i] == null)
            {
                return true;
            }
        }

        return false;
    }
    #endregion
}
