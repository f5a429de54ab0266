/*
 * Singleton that creates two fixed pools of hoops at Start. Left hoops are mirrored through a
 * negative x scale and right hoops are not. Callers take hoops with GetNextLeft or GetNextRight,
 * free them all at once with ResetPool, and switch net collisions with SetNetCollision. The lists
 * are created in Start, so these methods need Start to have run.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoopsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if more than one manager wakes, the last one wins.
    /// </summary>
    public static HoopsManager instance;

    [System.Serializable]
    public class EditorReferences
    {
        public Hoop hoopPrefab;
        public int poolSize;

        //Cloth
        public SphereCollider clothCollider;
        public SphereCollider clothColliderPrefab;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();
    /// <summary>
    /// Creates the collider from the prefab on first read and returns the same object after that.
    /// SetNetCollision reads the field directly, so it only sees a collider that this property or
    /// the inspector has set.
    /// </summary>
    public SphereCollider HoopNetCollider
    {
        get
        {
            if (references.clothCollider == null)
            {
                references.clothCollider = Instantiate(references.clothColliderPrefab);
            }

            return references.clothCollider;
        }
    }

    private List<Hoop> leftPool;
    /// <summary>
    /// Starts at -1 so that the first increment lands on slot 0.
    /// </summary>
    private int m_LeftIndex = -1;
    private List<Hoop> rightPool;
    private int m_RightIndex = -1;


    private void Awake()
    {
        instance = this;
    }

    public Hoop GetNextLeft()
    {
        // Marks the chosen hoop active, so it is not handed out again until ResetPool. Returns
        // null when no hoop is free, and the caller must handle null.
        for (int i = 0; i < leftPool.Count; i++)
        {
            // Round-robin search: with Count 3, the index moves from 2 to 0. The loop runs Count
            // times, so each hoop is checked once before giving up.
            m_LeftIndex = (m_LeftIndex + 1) % leftPool.Count;

            if (!leftPool[m_LeftIndex].IsHoopActive)
            {
                leftPool[m_LeftIndex].IsHoopActive = true;
                return leftPool[m_LeftIndex];
            }
        }

        return null;
    }

    public Hoop GetNextRight()
    {
        // Same search as GetNextLeft, over the right pool with its own index.
        for (int i = 0; i < rightPool.Count; i++)
        {
            m_RightIndex = (m_RightIndex + 1) % rightPool.Count;
            
            if (!rightPool[m_RightIndex].IsHoopActive)
            {
                rightPool[m_RightIndex].IsHoopActive = true;
                return rightPool[m_RightIndex];
            }
        }

        return null;
    }

    public void ResetPool()
    {
        foreach (Hoop hoop in leftPool)
        {
            hoop.IsHoopActive = false;
        }

        foreach (Hoop hoop in rightPool)
        {
            hoop.IsHoopActive = false;
        }
    }

    public void SetNetCollision(bool state)
    {
        foreach (Hoop hoop in leftPool)
        {
            // When state is true, only handed-out hoops get the shared collider. When it is false,
            // the collider is stripped from every hoop.
            if (state)
            {
                if(hoop.IsHoopActive)
                {
                    hoop.SetHoopCollider(references.clothCollider);
                }
            }
            else
            {
                hoop.RemoveHoopCollider();
            }
        }

        foreach (Hoop hoop in rightPool)
        {
            if (state)
            {
                if (hoop.IsHoopActive)
                {
                    hoop.SetHoopCollider(references.clothCollider);
                }
            }
            else
            {
                hoop.RemoveHoopCollider();
            }
        }
        
        // The shared collider object is shown or hidden along with the state.
        references.clothCollider.gameObject.SetActive(state);
    }

    private void Start()
    {
        leftPool = new List<Hoop>();
        rightPool = new List<Hoop>();

        for (int i = 0; i < references.poolSize; i++)
        {
            Hoop hoop = Instantiate(references.hoopPrefab, new Vector3(-10, 0, 0), Quaternion.identity, transform);
            hoop.IsHoopActive = false;
            // The negative x scale mirrors the whole left hoop.
            hoop.transform.localScale = new Vector3(-4, 4, 1);
            Vector3 scale = hoop.references.hoopNet.transform.localScale;
            // Negating the cloth's own x scale flips its sign once more, so the net's mirroring is
            // the reverse of the rest of the hoop.
            hoop.references.hoopNet.transform.localScale = new Vector3(-1 * scale.x, scale.y, scale.z);
            // Colliders stay off until the hoop is put into play.
            hoop.EnableColliders(false);

            leftPool.Add(hoop);
        }

        for (int i = 0; i < references.poolSize; i++)
        {
            Hoop hoop = Instantiate(references.hoopPrefab, new Vector3(10, 0, 0), Quaternion.identity, transform);
            hoop.IsHoopActive = false;
            hoop.transform.localScale = new Vector3(4, 4, 1);
            hoop.EnableColliders(false);
            
            rightPool.Add(hoop);
        }
    }
}
