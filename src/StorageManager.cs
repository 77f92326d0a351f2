using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the game-wide stock for each item type and the combined capacity of all registered
/// storages, and notifies the sell tab whenever storages change. Storages add themselves with
/// AddToList and report stock through AddToStorages. UpdateStorages rebuilds each type's maximum
/// from the current list, trims stock to it, then raises OnStorageUpdate. The dictionaries and list
/// are created in Start, so any call made before it finds them null.
/// </summary>
public class StorageManager : Singleton<StorageManager>
{
    #region PrivateFields
    private List<Storage> m_Storages; 
    #endregion

    #region PublicFields
    /// <summary>
    /// Holds exactly the four types robotHead, robotLeg, robotArm and fullMech; GetAmount and the
    /// other lookups throw KeyNotFoundException for any other type.
    /// </summary>
    public Dictionary<ItemTypes, int> AmountStored { get; private set; }
    public Dictionary<ItemTypes, int> MaxStorageTypes { get; private set; }
    #endregion
    
    public delegate void StorageTask();
    public event StorageTask OnStorageUpdate;
    
    // Start is called before the first frame update
    private void Start()
    {
        CreateAmount();

        // SellTabUI must already exist when Start runs, because its instance is read here.
        OnStorageUpdate += SellTabUI.Instance.UpdateTextAmounts;

        m_Storages = new List<Storage>();
    }

    #region Methods
    public int GetAmount(ItemTypes type)
    {
        return AmountStored[type];
    }
    /// <summary>
    /// Recomputes from scratch; e.g. two robotArm storages of 30 give a maximum of 60, and a
    /// robotArm stock of 75 is trimmed to 60.
    /// </summary>
    public void UpdateStorages()
    {
        //Clear out total holding spots
        ClearStorage();

        //Loop trough storages
        foreach (Storage storage in m_Storages)
        {
            //Make sure Dict has item
            if (AmountStored.ContainsKey(storage.TypeStorage))
            {
                MaxStorageTypes[storage.TypeStorage] += storage.MaxStorage;
            }
        }

        //Reset item to nearest space
        {
            // Each of the four types is trimmed separately to its own maximum, so a type with no
            // storage drops to 0.
            if (AmountStored[ItemTypes.robotArm] > MaxStorageTypes[ItemTypes.robotArm])
            {
                AmountStored[ItemTypes.robotArm] = MaxStorageTypes[ItemTypes.robotArm];
            }

            if (AmountStored[ItemTypes.robotLeg] > MaxStorageTypes[ItemTypes.robotLeg])
            {
                AmountStored[ItemTypes.robotLeg] = MaxStorageTypes[ItemTypes.robotLeg];
            }

            if (AmountStored[ItemTypes.robotHead] > MaxStorageTypes[ItemTypes.robotHead])
            {
                AmountStored[ItemTypes.robotHead] = MaxStorageTypes[ItemTypes.robotHead];
            }

            if (AmountStored[ItemTypes.fullMech] > MaxStorageTypes[ItemTypes.fullMech])
            {
                AmountStored[ItemTypes.fullMech] = MaxStorageTypes[ItemTypes.fullMech];
            }
        }

        //Notify UI
        OnStorageUpdate?.Invoke();
    }

    
    private void CreateAmount()
    {
        Dictionary<ItemTypes, int> dicAmount = new Dictionary<ItemTypes, int>();
        dicAmount.Add(ItemTypes.robotHead, 0);
        dicAmount.Add(ItemTypes.robotLeg, 0);
        dicAmount.Add(ItemTypes.robotArm, 0);
        dicAmount.Add(ItemTypes.fullMech, 0);

        AmountStored = dicAmount;


        Dictionary<ItemTypes, int> dicMax = new Dictionary<ItemTypes, int>();
        dicMax.Add(ItemTypes.robotHead, 0);
        dicMax.Add(ItemTypes.robotLeg, 0);
        dicMax.Add(ItemTypes.robotArm, 0);
        dicMax.Add(ItemTypes.fullMech, 0);

        MaxStorageTypes = dicMax;
    }

    /// <summary>
    /// Zeroes only the maximums; the stock in AmountStored is kept and trimmed afterwards.
    /// </summary>
    private void ClearStorage()
    {
        MaxStorageTypes[ItemTypes.robotHead] = 0;
        MaxStorageTypes[ItemTypes.robotLeg] = 0;
        MaxStorageTypes[ItemTypes.robotArm] = 0;
        MaxStorageTypes[ItemTypes.fullMech] = 0;
    }

    public void AddToList(Building building)
    {
        Storage storage = building.GetComponent<Storage>();

        //Add to list
        if (storage && !m_Storages.Contains(storage))
        {
            m_Storages.Add(storage); 
        }
    }

    public void Remove(Storage _storage)
    {     
        if (m_Storages.Contains(_storage))
        {
            m_Storages.Remove(_storage);
        } 
    }

    /// <summary>
    /// Counts the registered storages of the given type, e.g. for building prices or checks
    /// elsewhere.
    /// </summary>
    public int AmountOfStorages(ItemTypes type)
    {
        int amount = 0;
        foreach (var storage in m_Storages)
        {
            if (storage.TypeStorage == type) amount++;
        }
        return amount;
    }

    /// <summary>
    /// Stock never goes below zero; e.g. 4 minus 7 stores 0.
    /// </summary>
    public void RemoveAmountOfStorage(ItemTypes type, int amount)
    {
        //Calculate new amount
        int newAmount = AmountStored[type] - amount;

        //Take it out of the storages of that type
        foreach (Storage storage in m_Storages)
        {
            if (storage.TypeStorage == type) amount -= storage.RemoveAmount(amount);
        }

        if (newAmount <= 0)
        {
            AmountStored[type] = 0;
        }
        else
        {
            AmountStored[type] = newAmount;
        }
    }
    /// <summary>
    /// Add to the storages
    /// </summary>
    /// <param name="type"></param>
    /// <param name="amount"></param>
    public void AddToStorages(ItemTypes type, int amount)
    {
        //Calculate new amount
        int newAmount = AmountStored[type] + amount;

        if (newAmount >= MaxStorageTypes[type])
        {
            AmountStored[type] = MaxStorageTypes[type];
        }

        //Set value
        AmountStored[type] = newAmount;
    }

    public bool IsStorageOfType(ItemTypes type)
    {
        foreach (var storage in m_Storages)
        {
            if (storage.TypeStorage == type) return true;
        }

        return false;
    }
    #endregion
}
