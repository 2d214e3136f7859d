/*
 * Contract for resolving, saving and skipping level IDs by their source ID.
 */
using UnityEngine;

public interface ILevelIDHandler
{
    void Initialize();
    LevelID GetLvSourceID(LevelID id);
    
    void SaveLastLvSourceID(LevelID id);

    void SkipLv(LevelID id);
}
