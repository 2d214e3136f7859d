/*
 * Value pair: whether to spawn diamonds and how many.
 */
using UnityEngine;

public struct SpawnDiamondInfo
{
    public bool IsSpawn;
    public int SpawnCount;
}
