/*
 * A config row of integer game settings keyed by ID.
 */
using UnityEngine;
using System;
namespace Assets.Config
{
    [Serializable]
    public class GameParams : ConfigDataBase
    {
    	public uint ID;
	    public int PlayerReviveLife;
	    public int PlayerDefaultLife;
	    public int LevelCount;
	    public int MinLevel;
	    public int ResetCountPerLv;
	    public int SkillSpawnBallCount;
        public int CollectEnergySpeed;
        public int FullEnergyCount;
        public int DefaultResetCount;
        public int ADGiveResetCount;
        public int ReviveDiamondCount;

        public override uint Key()
    	{
    		return ID;
    	}

        /// <summary>
        /// Overridden with an empty body, so no field is post-processed after this row is loaded.
        /// </summary>
        public override void DeserializeMember()
        {
        }
    }
}
