/*
 * A building that keeps producing items of one configured type and passes them to the building it
 * is connected to. The Generate loop waits while the building is being lifted, then for genTimer ×
 * genTimerMulti seconds, then until the power is back on. It spawns a pooled item only when the
 * connected building accepts one. Otherwise it adds a missed production to gen_Storage, which is
 * capped at 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneratorScript : Building
{
    [Header("Generator Types")]
    [SerializeField] private ItemTypes GenTypeIndex;
    private int gen_Storage = 0;

    [Header("Timer")]
    [SerializeField] private float genTimer;
    [SerializeField] private float genTimerMulti;

    [Header("From other Scripts")]
    private Building building;

    public override void Load()
    {
        base.Load();
        // Production starts only if AlreadyBuild is false when loading.
        if (!AlreadyBuild) genStart();
    }

    void genStart()
    {
        StartCoroutine(Generate());
    }

    IEnumerator Generate()
    {
        while (true)
        {
            yield return new WaitUntil(() => !IsLifiting);
            yield return new WaitForSeconds(genTimer * genTimerMulti);
            yield return new WaitUntil(() => !DataManager.Instance.PowerOff);
            if (ConnectedToBuilding)
            {
                if (ConnectedToBuilding.AllowedToPassObject())
                {
                    PoolableObject newItem = ItemManager.Instance.ItemPools[GenTypeIndex].GetObject();
                    newItem.SpawnObject(transform.position);

                    // Each successful hand-off takes one off the missed count, which never drops
                    // below zero.
                    if (gen_Storage > 0) gen_Storage--;

                    ConnectedToBuilding.ReceiveItem(newItem.gameObject);
                }
                else CantBuild();
            }
            else CantBuild();
        }
    }


    private void CantBuild()
    {
        if (gen_Storage < 10) gen_Storage++;
    }
}
