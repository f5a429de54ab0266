using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Reuses prefab instances by toggling them active instead of instantiating them each time.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public GameObject[] m_pool;

    /// <summary>
    /// Prefab instantiated to fill the pool
    /// </summary>
    public GameObject m_prefab;
    private int m_index = -1;
    public int m_poolSize = 24;


    /// <summary>
    /// Additional number of items to add if m_index overlaps the pool size
    /// </summary>
    public int reallocationSize = 24;


    private void Awake()
    {
        Reallocate();
    }

    /// <summary>
    /// Gets the next available items from the pool
    /// </summary>
    /// <returns>the gameobject</returns>
    public GameObject GetNext()
    {
        // Probes up to m_poolSize - 1 slots, starting after the last returned index, and activates
        // the first inactive one.
        for(int i = 1; i < m_poolSize; ++i)
        {
            
            m_index = (m_index + 1) % (m_poolSize);

            var instance = m_pool[m_index];
            

            if(instance.activeSelf == false)
            {

                instance.SetActive(true);
                return instance;
            }
        }
        // Nothing inactive was found, so the pool grows and the search runs again.
        Reallocate();
        return GetNext();
    }

    private void Reallocate()
    {

        // Keeps the existing objects and appends reallocationSize new inactive children.
        // m_poolSize follows the new length.
        var tmp = new List<GameObject>();
        tmp.AddRange(m_pool);

        for(var i = 0; i < reallocationSize; ++i)
        {
            var pb = Instantiate(m_prefab);
            pb.transform.SetParent(transform,false);
            pb.SetActive(false);
            tmp.Add(pb);
        }
        m_pool = tmp.ToArray();
        m_poolSize = tmp.Count;

    }

    public void ResetAll()
    {
        foreach(var go in m_pool)
        {
            go.SetActive(false);
        }
    }
}
