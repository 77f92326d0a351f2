/*
 * A storage building accepts items of one type up to a capacity of 30, reports its stock to
 * StorageManager and shows one hold point child per stored item. Load registers it with
 * StorageManager, spawns a helper robot for every type except fullMech, and on the first placement
 * gathers and hides the Item children used as hold points. ReceiveItem returns an accepted item to
 * its pool, adds one to the stock and asks StorageManager to recompute its totals.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class Storage : Building
{
    #region PrivateFields
    [SerializeField] private ItemTypes StorageType;
    [SerializeField] private GameObject PrefabRobotai;

    private GameObject[] HoldPoints;
    private RobotAi myRobotAi;
    private int m_HoldPointIndex = 0;
    #endregion

    #region PublicFields
    /// <summary>
    /// Copied from StorageType in Load.
    /// </summary>
    public ItemTypes TypeStorage { get; private set; }
    public int AmountInStorage { get; private set; }
    public int MaxStorage { get; private set; } 
    #endregion
    public override void PreLoad()
    {

    }
    public override void Load()
    {
        base.Load();
        TypeStorage = StorageType;
        // Fixed capacity, which StorageManager sums into the per-type maximum.
        MaxStorage = 30;
        StorageManager.Instance.AddToList(this);
        if (StorageType != ItemTypes.fullMech)
        {
            // The spawned robot is given this storage and started, and it is destroyed again when
            // the storage is destroyed or lifted.
            GameObject robotai = Instantiate(PrefabRobotai, transform.position, quaternion.identity);
            myRobotAi = robotai.GetComponent<RobotAi>();
            myRobotAi.myStorage = this;
            myRobotAi.startupSettings();
        }

        // Children carrying an Item component serve as visual hold points; they start hidden, and
        // AddHoldPoint reveals them one at a time. A move keeps them as they are.
        if (AlreadyBuild) return;
        Item[] holdPoints = GetComponentsInChildren<Item>();
        List<GameObject> tempItemsAlive = new List<GameObject>();
        foreach (Item holdPoint in holdPoints)
        {
            tempItemsAlive.Add(holdPoint.gameObject);
            holdPoint.gameObject.SetActive(false);
        }
        HoldPoints = tempItemsAlive.ToArray();
    }


    public override void ReceiveItem(GameObject item)
    {
        // An item that arrives while the storage is full is neither pooled nor counted.
        if (AmountInStorage < MaxStorage)
        {
            //Pool object
            item.GetComponent<PoolableObject>().PoolObject();
            AddAmount(1);

            //Update the stotage
            StorageManager.Instance.UpdateStorages();
        }
    }
    /// <summary>
    /// Returns how many can be taken without going below zero, without changing the stock; with 5
    /// stored, a request for 8 gives 5 and a request for 3 gives 3.
    /// </summary>
    public int TakeAmount(int _amount)
    {
        if(AmountInStorage - _amount < 0) return AmountInStorage;
        return _amount;
    }
    public void AddAmount(int _amount)
    {
        AmountInStorage += _amount;
        StorageManager.Instance.AddToStorages(TypeStorage, _amount);
        for (int i = 0; i < _amount; i++)
        {
            AddHoldPoint();
        }
    }
    /// <summary>
    /// Takes out what TakeAmount allows and returns how many were taken.
    /// </summary>
    public int RemoveAmount(int _amount)
    {
        int _taken = TakeAmount(_amount);
        AmountInStorage -= _taken;
        for (int i = 0; i < _taken; i++)
        {
            RemoveHoldPoint();
        }
        return _taken;
    }
    protected override void OnDestroyBuilding()
    {
        // Leaves the manager's list before the recompute, so this storage's capacity drops out of
        // the per-type maximum and the totals are trimmed to the remaining space.
        base.OnDestroyBuilding();
        //Remove from storage manager
        StorageManager.Instance.Remove(this);
        StorageManager.Instance.UpdateStorages();

        if (myRobotAi != null)
        {
            Destroy(myRobotAi.gameObject);
        }
    }

    public override void OnLift()
    {
        if (myRobotAi != null)
        {
            Destroy(myRobotAi.gameObject);
        }
    }

    public override bool AllowedToPassObject()
    {
        // Storage always refuses the generic check, so ConveyerBelt decides through the
        // item-specific overload below.
        return false;
    }

    public override bool AllowedToPassObject(GameObject item)
    {
        if (DataManager.Instance.PowerOff) return false;

        if (!item) return false;

        // Accepts only while under capacity and only items whose Item component matches this
        // storage's type.
        return AmountInStorage < MaxStorage && item.GetComponent<Item>().myitemType == StorageType;
    }

    /// <summary>
    /// Each call reveals the next hidden hold point until all are shown.
    /// </summary>
    private void AddHoldPoint()
    {
        if (m_HoldPointIndex < HoldPoints.Length)
        {
            HoldPoints[m_HoldPointIndex].SetActive(true);
        }
        if(m_HoldPointIndex <= HoldPoints.Length) m_HoldPointIndex++;

    }

    private void RemoveHoldPoint()
    {
        if(m_HoldPointIndex > 0) m_HoldPointIndex--;
        if (m_HoldPointIndex < HoldPoints.Length)
        {
            HoldPoints[m_HoldPointIndex].SetActive(false);
        }

    }
}
