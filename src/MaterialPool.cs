/*
 * Pools Material copies the same way the GameObject pool does: a private copy of the template,
 * maxCount prewarmed copies, and stack-based Spawn and Recycle, with 0 meaning no cap. Unlike that
 * pool, ClearPool destroys the template and every stored copy at once instead of staggering them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaterialPool
{
    protected int mMaxCount = 0;

    protected int mSpawnedCount = 0;

    protected Material mTemplete;

    protected Stack<Material> mPool = new Stack<Material>();

    public MaterialPool(Material temp, int maxCount = 0)
    {
        mMaxCount = maxCount;
        mTemplete = InstantiatePoolObj(temp);

        for (var i = 0; i < mMaxCount; i++)
            mPool.Push(InstantiatePoolObj());
    }
    public Material Spawn(bool createIfEmpty = true)
    {
        Material go = null;
        if (mPool.Count > 0)
        {
            go = mPool.Pop();
            if (go == null && createIfEmpty)
                go = InstantiatePoolObj();
            mSpawnedCount++;
        }
        else if (createIfEmpty)
        {
            go = InstantiatePoolObj();
            mSpawnedCount++;
        }

        return go;
    }

    public bool Recycle(Material obj)
    {
        if (obj == null) return false;
        mSpawnedCount--;

        if (mPool.Count >= mMaxCount && mMaxCount > 0)
        {
            Material.Destroy(obj);
            return false;
        }

        // Recycled materials are stored as they are; properties a caller changed remain on the
        // next Spawn.
        mPool.Push(obj);
        return true;
    }

    public void ClearPool()
    {
        Material.Destroy(mTemplete);
        while(mPool.Count > 0) Material.Destroy(mPool.Pop());
    }

    #region private methods
    Material InstantiatePoolObj(Material temp)
    {
        // new Material(temp) copies the template's shader and properties.
        return new Material(temp);
    }
    Material InstantiatePoolObj()
    {
        return new Material(mTemplete);
    }
    #endregion
}
