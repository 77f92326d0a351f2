/*
 * Runs an endless tax cycle: once at least one building exists, it starts the money UI's tax timer
 * for m_CoolDown and waits for that timer to finish before checking again. TaxAmountTotal is not
 * cached; it sums TaxPrice over all built buildings each time it is read.
 */
using UnityEngine;

public class TaxManager : Singleton<TaxManager>
{
    #region SerializedFields
    [Header("Settings")]
    [SerializeField] private float m_CoolDown; 
    #endregion

    #region PublicProperties
    public float TaxCooldown { get { return m_CoolDown; } }
    public float TaxAmountTotal { get { return CaculateTaxAmount(); } }
    #endregion
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(TaxPlayer()); 
    }

    #region Methods
    private System.Collections.IEnumerator TaxPlayer()
    {
        while (true)
        {
            //Wait till any building are made
            yield return new WaitUntil( () =>
            {
                // Checked every frame, so no timer starts while the building list is empty.
                return BuildingManager.Instance.BuildBuildings.Count > 0;
            });

            //Start the timer 
            MoneyUIScript.Instance.StartTaxTimer(m_CoolDown);
            
            //Wait till timer is done
            yield return new WaitUntil(() => MoneyUIScript.Instance.TaxTimerActive == false);
        }
    }

    private int CaculateTaxAmount()
    {
        int amount = 0;
        foreach (Building building in BuildingManager.Instance.BuildBuildings)
        {
            // E.g. three buildings with tax prices 5, 5 and 10 give a total of 20.
            amount += building.TaxPrice;
        }
        return amount;
    } 
    #endregion
}
