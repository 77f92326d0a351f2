using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of one prefab and hands them out, making one more when none is free.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    private GameObject m_Prefab;
    private Transform m_Parent;
    private List<PoolableObject> m_FreeObjects = new List<PoolableObject>();

    #region Methods
    public void BeginPool(GameObject _prefab, int _amount, Transform _parent)
    {
        m_Prefab = _prefab;
        m_Parent = _parent;
        for (int i = 0; i < _amount; i++)
        {
            m_FreeObjects.Add(CreateObject());
        }
    }

    /// <summary>
    /// Hands out a free object, still inactive; SpawnObject shows it
    /// </summary>
    public PoolableObject GetObject()
    {
        if (m_FreeObjects.Count == 0)
        {
            return CreateObject();
        }
        PoolableObject _object = m_FreeObjects[0];
        m_FreeObjects.RemoveAt(0);
        return _object;
    }

    public void ReturnObject(PoolableObject _object)
    {
        if (!m_FreeObjects.Contains(_object))
        {
            m_FreeObjects.Add(_object);
        }
    }

    private PoolableObject CreateObject()
    {
        PoolableObject _object = Instantiate(m_Prefab, m_Parent).GetComponent<PoolableObject>();
        _object.SetPool(this);
        _object.Load();
        _object.gameObject.SetActive(false);
        return _object;
    }
    #endregion
}
