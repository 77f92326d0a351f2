/*
 * A building that takes in items, returns each to its pool and counts it by type. Once per second
 * while power is on, it looks for the first recipe whose inputs are all covered by the counts. If
 * a recipe matches and an output building is connected, it subtracts the inputs, spawns the output
 * item from its pool at this position, plays a random drill sound and passes the item to the
 * connected building.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Converter : Building
{
    /// <summary>
    /// Counts indexed by the ItemTypes value cast to int; the eight slots hold enum values 0 to 7.
    /// </summary>
    public int[] ArrayOfSortedItems = new int[8];
    public Recipes allTheRecipes;

    public override void Load()
    {
        // The conversion loop starts only when AlreadyBuild is false.
        if (!AlreadyBuild) StartCoroutine(tryConverting());
    }
    public override void ReceiveItem(GameObject item)
    {
        item.GetComponent<PoolableObject>().PoolObject();
        // The item's object is returned to its pool and only its type count is kept.
        ArrayOfSortedItems[(int)item.GetComponent<Item>().myitemType]++;
    }
    private IEnumerator tryConverting()
    {
        while (true)
        {
            yield return new WaitUntil(()=> !DataManager.Instance.PowerOff);
            yield return new WaitForSeconds(1f);
            int recipeIndex = -1;
            bool isdone = false;
            // Recipes are checked in list order and the first match wins.
            for (int recipe = 0; recipe < allTheRecipes.Respies.Count; recipe++)
            {
                for (int inputIndex = 0; inputIndex < allTheRecipes.Respies[recipe].Input.Count; inputIndex++)
                {
                    itemTypeAmount itemInList = allTheRecipes.Respies[recipe].Input[inputIndex];

                    if (ArrayOfSortedItems[(int)itemInList.typeOfItem] < itemInList.Amount)
                    {
                        break;
                    }
                    // isdone is set only when the last input also passes, so a recipe with an
                    // empty Input list never matches.
                    if(inputIndex == allTheRecipes.Respies[recipe].Input.Count - 1)
                    {
                        isdone = true;
                    }
                }
                if (isdone)
                {
                    recipeIndex = recipe;
                    break;
                }
            }
            if (isdone)
            {
                if(ConnectedToBuilding == null)
                {
                    // With nothing connected the inputs stay counted and the match is tried again
                    // on the next pass.
                    continue;
                }
                foreach(itemTypeAmount itemInList in allTheRecipes.Respies[recipeIndex].Input)
                {
                    ArrayOfSortedItems[(int)itemInList.typeOfItem] -= itemInList.Amount;
                }
                // The output item type is the key into ItemManager's pools.
                PoolableObject newItem = ItemManager.Instance.ItemPools[allTheRecipes.Respies[recipeIndex].Output].GetObject();
                newItem.SpawnObject(transform.position);
                AudioPlayInfo audioInfo = new AudioPlayInfo(){
                    Clip = DataManager.Instance.AudioSamples.DrillSounds[Random.Range(0, DataManager.Instance.AudioSamples.DrillSounds.Length)],
                    Pitch = 1f,
                    Volume = 1f,
                    Priorty = 128
                };
                AudioManager.Instance.PlaySound(audioInfo, transform.position);
                ConnectedToBuilding.ReceiveItem(newItem.gameObject);
            }
        }
    }
}
