/*
 * Serializable asset holding five lists of level definitions; each LevelData carries its level ID,
 * the candidate diamond-path objects, a diamond count and a background colour that defaults to
 * white.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic.Config {
    [Serializable]
    public class LevelConfig : ScriptableObject {
        public List<LevelData> LevelGroup1 = new List<LevelData>();
        public List<LevelData> LevelGroup2 = new List<LevelData>();
        public List<LevelData> LevelGroup3 = new List<LevelData>();
        public List<LevelData> LevelGroup4 = new List<LevelData>();
        public List<LevelData> LevelGroup_Bonus = new List<LevelData>();


    }

    [Serializable]
    public class LevelData {
        public LevelID ID;

        public GameObject[] DiamondPath;

        public int DiamondCount;

        public Color BgColor = Color.white;
    }
}
