/*
 * A belt building holds an ordered list of item GameObjects that ItemManager moves from StartPoint
 * toward EndPoint and hands to ConnectedToBuilding once that building accepts them. End records
 * whether the belt is blocked, and CheckEnd refreshes it each frame before movement. Destroying or
 * lifting the belt returns its items to their pools and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConveyerBelt : Building
{
    #region PublicFields
    public Transform StartPoint;
    public Transform EndPoint;

    public bool End;

    public List<GameObject> Item;
    #endregion

    #region Methods

    /// <summary>
    /// Called in load
    /// </summary>
    public override void Load()
    {
        // Registers with ItemManager only when the build event fires, so the belt moves nothing
        // before it is built.
        OnBuild += ItemManager.Instance.AddToList;
        Item = new List<GameObject>();
    }

    /// <summary>
    /// Called when Item has reached end point   
    /// </summary>
    public override void PassObject()
    {
        //Pass object to the connected building

        ConnectedToBuilding.ReceiveItem(Item[0]);
        Item.RemoveAt(0);
    }

    /// <summary>
    /// Used by ItemManager for a specific arrived item, which need not be the first in the list.
    /// </summary>
    public void PassObject(GameObject item)
    {
        ConnectedToBuilding.ReceiveItem(item);
        Item.Remove(item);
    }

    /// <summary>
    /// Called when a Item is received
    /// </summary>
    /// <param name="item"></param>
    public override void ReceiveItem(GameObject item)
    {
        Item.Add(item);

        // Keeps the item's x and z but snaps its height to the start point, then turns it to face
        // along the belt.
        item.transform.position = new Vector3(item.transform.position.x, StartPoint.position.y, item.transform.position.z);
        item.transform.LookAt(item.transform.position + FacingdDiretion );
    }

    public Vector3 GetTravelPos()
    {
        return EndPoint.position;
    }

    protected override void OnDestroyBuilding()
    {
        foreach (var item in Item)
        {
            if (item)
            {
                item.GetComponent<PoolableObject>().PoolObject();
            }
        }

        Item = new List<GameObject>();

        ItemManager.Instance.Remove(this);
    }

    public override void OnLift()
    {
        foreach (var item in Item)
        {
            if (item)
            {
                item.GetComponent<PoolableObject>().PoolObject();
            }
        }

        Item = new List<GameObject>();
    }

    public void CheckEnd()
    {
        //Check if destroyed
        if(ConnectedToBuilding == null)
        {
            End = true;
            return;
        }


        //See if it has an item
        if (Item.Count == 0) return;

        // The belt counts as blocked only when the neighbour refuses both the generic check and
        // the check for the front item; Item[0] is valid here because an empty list returned
        // above.
        if (ConnectedToBuilding.AllowedToPassObject() == false && ConnectedToBuilding.AllowedToPassObject(Item[0]) == false)
        {
            End = true;
            return;
        }
           
        End = false;
    }

    public bool CheckForPass()
    {
        return (ConnectedToBuilding && 
            (ConnectedToBuilding.AllowedToPassObject() || ConnectedToBuilding.AllowedToPassObject(Item[0])));
    }

    public override bool AllowedToPassObject()
    {
        // A belt accepts more only while it is connected onward and holds fewer than 10 items.
        return ConnectedToBuilding && Item.Count < 10;
    }

    /// <summary>
    /// A belt takes any item on the same terms, so a belt behind it can't fill it past 10.
    /// </summary>
    public override bool AllowedToPassObject(GameObject item)
    {
        return AllowedToPassObject();
    }
    #endregion


}
