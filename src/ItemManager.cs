/*
 * Moves items along every registered conveyor belt each frame and keeps one object pool per item
 * type. Belts join through AddToList and leave through Remove. A coroutine started in Start waits
 * until at least one belt exists and power is on. For each belt it then refreshes the end state,
 * steps every item toward the end point at a fixed speed, and hands arrived items to the belt's
 * connected building when that building accepts them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : Singleton<ItemManager>
{
    #region SerializedFields
    /// <summary>
    /// Distance per second an item moves along a belt, scaled by Time.deltaTime each frame; e.g.
    /// speed 2 at a deltaTime of 0.02 moves an item 0.04 units.
    /// </summary>
    [SerializeField] private float m_ConveyerBeltSpeed;
    [Header("Pool Settings")]
    [SerializeField] private GameObject[] m_ItemPrefabs;
    /// <summary>
    /// Paired by index with m_ItemPrefabs: entry i names the type whose pool is built from prefab
    /// i, so both arrays must line up and the prefab array must be at least as long.
    /// </summary>
    [SerializeField] private ItemTypes[] m_itemTypesArray;

    #endregion

    #region PublicFields
    /// <summary>
    /// Filled once in Start by CreatePools; a type listed twice in m_itemTypesArray would make
    /// Dictionary.Add throw.
    /// </summary>
    public Dictionary<ItemTypes, ObjectPool> ItemPools { get; private set; }
    #endregion

    #region PrivateFields
    private List<ConveyerBelt> m_ConveyerBelts;
    #endregion
    // Start is called before the first frame update
    void Start()
    {
        // The list must exist before the coroutine starts, because its wait condition reads Count.
        m_ConveyerBelts = new List<ConveyerBelt>();
        CreatePools();
        StartCoroutine(CaculateItemPositions());
    }

    private IEnumerator CaculateItemPositions()
    {
        while (true)
        {
            //Wait till conveyerbelt is loaded in
            yield return new WaitUntil(() => m_ConveyerBelts.Count > 0 && !DataManager.Instance.PowerOff);

            //Loop trough all the belts
            foreach (ConveyerBelt belt in m_ConveyerBelts)
            {
                //Check if there's a next building
                belt.CheckEnd();

                //Check if object is empty
                if (belt.Item.Count == 0 || belt.IsLifiting || belt.Item == null) continue;


                // Items to hand over are collected here and passed only after the loop, because
                // PassObject removes from belt.Item and changing a list while a foreach enumerates
                // it throws.
                List<GameObject> ItemToClear = new List<GameObject>();
                foreach (GameObject item in belt.Item)
                {
                    //check if item is not null
                    if (item == null) continue;

                    var dir = Vector3.zero;

                    // Both branches steer toward EndPoint, since GetTravelPos returns
                    // EndPoint.position.
                    if (belt.End == false)
                    {
                        //Move object from start to end
                        dir = belt.GetTravelPos() - item.transform.position;
                        item.transform.position += dir.normalized * m_ConveyerBeltSpeed * Time.deltaTime;
                    }
                    else
                    {
                        //Move object towards the end point
                        dir = belt.EndPoint.position - item.transform.position;
                        item.transform.position += dir.normalized * m_ConveyerBeltSpeed * Time.deltaTime; 
                    }


                    // Arrival is measured against the end point, whichever branch moved the item.
                    var target = belt.GetTravelPos();

                    //Check when object is at end point
                    if (Vector3.Distance(item.transform.position, target) < .1f)
                    {
                        // Within 0.1 units of the end, the item leaves only if the connected
                        // building accepts it; otherwise the belt is marked ended and the item
                        // keeps waiting at the end point.
                        if (belt.CheckForPass() == true)
                        {
                            //Set to remove
                            ItemToClear.Add(item);
                        }
                        else
                        {
                            //If it can't pass mark the belt as ended
                            belt.End = true;
                        }
                    }
                }
  
                foreach (GameObject item in ItemToClear) belt.PassObject(item);

            }

            // Yields one frame between passes, so movement runs once per frame.
            yield return null;
        }
    }

    #region Methods
    /// <summary>
    /// Subscribed to a building's OnBuild event by ConveyerBelt.Load; buildings without a
    /// ConveyerBelt component and repeat registrations are ignored.
    /// </summary>
    public void AddToList(Building building)
    {
        ConveyerBelt conveyer = building.GetComponent<ConveyerBelt>();

        //Add to list
        if (conveyer && !m_ConveyerBelts.Contains(conveyer))
        {
            m_ConveyerBelts.Add(conveyer);
        }
    }

    public void Remove(ConveyerBelt _belt)
    {
        if (m_ConveyerBelts.Contains(_belt))
        {
            m_ConveyerBelts.Remove(_belt);
        }
    }
    /// <summary>
    /// Returns the live list itself, so a caller's changes affect the movement loop.
    /// </summary>
    public List<ConveyerBelt> getConveyerBelts() { return m_ConveyerBelts; }


    private void CreatePools()
    {
        ItemPools = new Dictionary<ItemTypes, ObjectPool>();
        for (int i = 0; i < m_itemTypesArray.Length; i++)
        {
            ObjectPool pool = gameObject.AddComponent<ObjectPool>();
            // Each pool starts with 10 instances of prefab i, and the pools are added as
            // components on this manager's GameObject.
            pool.BeginPool(m_ItemPrefabs[i], 10, null);

            ItemPools.Add(m_itemTypesArray[i], pool);
        }
    }
    #endregion
}
