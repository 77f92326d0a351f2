/*
 * Holds shared audio samples and a power flag, and spawns pooled build effects.
 */
using UnityEngine;

public class DataManager : Singleton<DataManager>
{
    public AudioSamples AudioSamples;
    [SerializeField] private GameObject m_BuildEffectPrefab;
    private ObjectPool m_BuildEffectPool;

    public bool PowerOff { get; private set; }

    private void Start()
    {
        StartPools();
    }

    public void SetPower(bool _boolean)
    {        
        PowerOff = _boolean;
    }

    private void Update()
    {
    }

    private void StartPools()
    {
        m_BuildEffectPool = gameObject.AddComponent<ObjectPool>();
        // The pool starts with ten effect objects parented to this object, and SpawnBuildEffect
        // relies on Start having run.
        m_BuildEffectPool.BeginPool(m_BuildEffectPrefab, 10, transform);
    }

    public void SpawnBuildEffect(Vector3 _pos)
    {
        m_BuildEffectPool.GetObject().SpawnObject(_pos);
    }
}
