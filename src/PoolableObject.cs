using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An object handed out by an ObjectPool: spawned where it is needed and given back when done.
/// </summary>
public class PoolableObject : MonoBehaviour
{
    public UnityEvent OnSpawn = new UnityEvent();

    private ObjectPool m_Pool;

    #region Methods
    public void SetPool(ObjectPool _pool)
    {
        m_Pool = _pool;
    }

    /// <summary>
    /// Called once by the pool after the object is made
    /// </summary>
    public virtual void Load()
    {
    }

    public void SpawnObject(Vector3 _position)
    {
        transform.position = _position;
        gameObject.SetActive(true);
        OnSpawn.Invoke();
    }

    public void PoolObject()
    {
        HideOjbect();
        m_Pool.ReturnObject(this);
    }

    public void HideOjbect()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
