/*
 * Keeps fixed-size pools of pre-instantiated moving objects, one pool per entry of
 * objectPrototypes, keyed by its position in that list. Awake builds and fills the pools.
 * GetByIndex hands out a free instance, still inactive, and PutBack deactivates an instance and
 * frees its slot in whichever pool owns it. Pools never grow, so once every instance of a pool is
 * out, GetByIndex returns null until one is put back.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{

    public MovingObject prototype;
    public List<MovingObject> objectPrototypes;

    private Dictionary<int, ObjectPool> indexPoolMap;

    private void Awake()
    {
        indexPoolMap = new Dictionary<int, ObjectPool>();
        int i = 0;
        // Every pool gets 10 instances, overriding ObjectPool's default of 50.
        int size = 10;
        
        foreach (MovingObject proto in objectPrototypes)
        {
            ObjectPool pool = new ObjectPool(proto, size);
            indexPoolMap.Add(i++, pool);
        }

        Init();
    }

    public void Init()
    {
        foreach (ObjectPool pool in indexPoolMap.Values)
        {
            // A pool that fails to fill stays empty; the pools after it are still filled.
            try
            {
                pool.Init();
            }
            catch { }
        }
    }

    /// <summary>
    /// Returns null both for an index with no pool and for a pool with every instance in use.
    /// </summary>
    public MovingObject GetByIndex(int index)
    {
        try
        {
            ObjectPool pool = indexPoolMap[index];
            return pool.Get();
        }
        catch { return null; }
    }

    /// <summary>
    /// The instance made here belongs to no pool, so PutBack leaves it untouched.
    /// </summary>
    public MovingObject Get()
    {
        return Instantiate(prototype);
    }

    public void PutBack(MovingObject obj)
    {
        foreach (ObjectPool pool in indexPoolMap.Values)
        {
            if (pool.PutBack(obj))
            {
                break;
            }
        }
    }

    private class ObjectPool
    {
        public List<MovingObject> movingObjects;
        private List<bool> inUseList;

        private MovingObject prototype;
        private int size = 50;

        public ObjectPool(MovingObject prototype, int size = 50)
        {
            this.prototype = prototype;
            this.size = size;
        }

        public void Init()
        {
            movingObjects = new List<MovingObject>(size);
            inUseList = new List<bool>(size);
            for (int i = 0 ; i < size ; i++)
            {
                MovingObject m = Instantiate(prototype);
                m.gameObject.SetActive(false);
                movingObjects.Add(m);
                inUseList.Add(false);
            }
        }

        public MovingObject Get()
        {
            for (int i = 0 ; i < inUseList.Count ; i++)
            {
                if (!inUseList[i])
                {
                    inUseList[i] = true;
                    return movingObjects[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by reference, so a slot is freed only for an instance this pool created.
        /// </summary>
        public bool PutBack(MovingObject obj)
        {
            for (int i = 0; i < movingObjects.Count ; i++)
            {
                MovingObject m = movingObjects[i];
                if (m == obj)
                {
                    obj.gameObject.SetActive(false);
                    inUseList[i] = false;
                    return true;
                }
            }
            return false;
        }

    }

}
