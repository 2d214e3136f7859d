/*
 * Maps played level IDs to prefab source IDs. LevelIDHandler_Mode3 adds a saved offset to FirID
 * and wraps it by the level count, rebasing the offset once when the configured count grows.
 * LvRandomHandler keeps picked and remaining level numbers for each bucket, plus the 100 most
 * recent levels, all stored in PlayerPrefs as comma-separated strings. The bucket is the level
 * number modulo 5.
 */
using UnityEngine;
using GameLogic.Config;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.RandomTool;
using System.Text;


public class LevelIDHandler_Mode3 : ILevelIDHandler
{
	private const string key_lvOffset = "key_lvOffset";
	private const string key_localMaxLv = "key_localMaxLv";
	public int  lMax;//本地存储的，上一次检测到的关卡个数
	public int lvOffset;
	public int configMax;//配置表配置的最大关卡数
	/// <summary>
	/// SecID passes through unchanged. With lMax 20, configMax 30, offset 5 and FirID 18, 18+5
	/// exceeds 20, so the offset becomes 2 and is saved, lMax becomes 30, and the result is (18+2)
	/// % 30 = 20. Later calls skip the rebase because lMax now equals configMax.
	/// </summary>
	public LevelID GetLvSourceID(LevelID id)
	{
		LevelID lvSource = new LevelID (id.FirID,id.SecID);
		if (configMax > lMax) {
			if (lvSource.FirID + lvOffset > lMax) {
				lvOffset = lMax - lvSource.FirID;
				SaveLvOffset ();
			}
			lMax = configMax;
			SaveLocalMax ();
		} else if (configMax < lMax) {
			// Fewer configured levels only shrink lMax; the offset is kept.
			Debug.LogError ("更新后，关卡比之前少了");
			lMax = configMax;
			SaveLocalMax ();
		}
        lvSource.FirID = (lvSource.FirID + lvOffset); 
        lvSource.FirID = lvSource.FirID % lMax;
        return lvSource;
	}

	public void Initialize()
	{
		// With nothing saved, lMax starts equal to configMax, so no rebase happens.
		lMax = PlayerPrefs.GetInt (key_localMaxLv, Singleton<ConfigManger>.Instance.GameParam.LevelCount);
		lvOffset = PlayerPrefs.GetInt (key_lvOffset, 0);
		configMax = Singleton<ConfigManger>.Instance.GameParam.LevelCount;

	}
	private void SaveLocalMax 	()
	{
		PlayerPrefs.SetInt (key_localMaxLv, lMax);
	}
	private void SaveLvOffset()
	{
		PlayerPrefs.SetInt (key_lvOffset, lvOffset);
	}

	public void SaveLastLvSourceID(LevelID id)
	{
		//do nothing

	}


	public void SkipLv(LevelID id)
	{
		//do nothing
	}
}

/// <summary>
/// 随机算法其实是在处理LevelID里的ID，获取到的id和原本的id并不是一样的，所以不要直接覆盖原本的id
/// </summary>
public class LvRandomHandler : MonoSingleton<LvRandomHandler>
{
	//是否顺序选取
	public bool NoRandom;
	public int AddLvForNoRandom;
	//所有关卡的数据
	List<LevelData> [] allLvs;
	//还没有选中的关卡编号
	List<int>[] remainLvs;
	//已经选中的关卡编号
	List<int>[] pickedLvs;
	//最近刷过的关卡
	List<int> latestLvs;
	const string key_PickedLvList = "key_PickedLvList_{0}";
	const string key_LatestLvList = "key_LvList_latest";
	bool _isFirstLoadLv = true;
	
	public override void Init ()
	{
		base.Init ();
		var levelConfig = Resources.Load<LevelConfig>("LevelConfig");
		InitLvRandomData (levelConfig);
		Resources.UnloadAsset (levelConfig);
	}
	
	void InitLvRandomData(LevelConfig LvConfing)
	{
		latestLvs = LoadLatestLvList ();
		// Index 0 holds bonus levels and indexes 1 to 4 the difficulty groups; pickedLvs and
		// remainLvs use the same indexes.
		allLvs = new List<LevelData>[] { new List<LevelData>(LvConfing.LevelGroup_Bonus), new List<LevelData>(LvConfing.LevelGroup1), new List<LevelData>(LvConfing.LevelGroup2), new List<LevelData>(LvConfing.LevelGroup3), new List<LevelData>(LvConfing.LevelGroup4) };
		pickedLvs = new List<int>[5];
		pickedLvs [0] = LoadPickedLvList (ELevelDifficulty.Dif_Bonus);
		pickedLvs [1] = LoadPickedLvList (ELevelDifficulty.Dif_1);
		pickedLvs [2] = LoadPickedLvList (ELevelDifficulty.Dif_2);
		pickedLvs [3] = LoadPickedLvList (ELevelDifficulty.Dif_3);
		pickedLvs [4] = LoadPickedLvList (ELevelDifficulty.Dif_4);
		remainLvs = new List<int>[5] ;
		remainLvs [0] = GetRemainList (allLvs [0], pickedLvs [0]);
		remainLvs [1] = GetRemainList (allLvs [1], pickedLvs [1]);
		remainLvs [2] = GetRemainList (allLvs [2], pickedLvs [2]);
		remainLvs [3] = GetRemainList (allLvs [3], pickedLvs [3]);
		remainLvs [4] = GetRemainList (allLvs [4], pickedLvs [4]);
	}



	/// <summary>
	/// In order mode, with LevelCount 30, MinLevel 1 and no added offset, curLv 12 gives 12, and
	/// curLv 31 wraps to 0, which is raised to 1. Otherwise it returns the head of bucket curLv % 5
	/// without removing it; OnLevelCompleted removes it.
	/// </summary>
	public int GetLvSourceIDByCurLv(int curLv)
	{
		if (NoRandom)
		{
			return Mathf.Max(Singleton<ConfigManger>.Instance.GameParam.MinLevel, (curLv + AddLvForNoRandom) % (Singleton<ConfigManger>.Instance.GameParam.LevelCount+ 1));
		}
		//判断关卡类型
		int lvType = (curLv % 5);
        int id = remainLvs[lvType][0];
		return id;
	}

	void LogList(List<int> tmp, string name, StringBuilder sb)
	{
		// Writes e.g. name:1,2,3, followed by a newline.
		sb.Append(name + ":");
		for (int i = 0; i < tmp.Count; i++)
		{
			sb.Append(tmp[i] + ",");
		}
		sb.Append("\n");
	}


	/// <summary>
	/// 模拟跳过的临时函数
	/// </summary>
	public void SkipLv(int lv)
	{
		OnLevelCompleted(lv);
	}

	/// <summary>
	/// Pops the bucket's head and records it as recently played. An emptied bucket has its picks
	/// cleared and its remaining list rebuilt; otherwise the id is added to the picks. Either way
	/// the picks are saved.
	/// </summary>
	private void OnLevelCompleted(int lv)
	{
		_isFirstLoadLv = false;
		//判断关卡类型
		int lvType = (lv % 5);
        int id = remainLvs[lvType][0];
        remainLvs[lvType].RemoveAt(0);
        //当做已经玩过的关卡记录
		AddToLatestList(id);


		if (remainLvs[lvType].Count == 0)
		{  
			//重置已经选择的关卡list
			pickedLvs[lvType].Clear();
            //从关卡总表中获取一份新的 去除已经最近刷过的关卡的表 重新保存
            remainLvs[lvType] = GetRemainList(allLvs[lvType], pickedLvs[lvType]);
			// The cast requires the ELevelDifficulty values to equal these indexes, since loading
			// uses the named members.
			SavePickedLvList ((ELevelDifficulty)lvType, pickedLvs [lvType]);
		}
		else
		{ //添加已经选择过的关卡记录 并保存
            pickedLvs[lvType].Add(id);
			SavePickedLvList ((ELevelDifficulty)lvType, pickedLvs [lvType]);
		}

	}

	List<int> GetRemainList(List<LevelData> all, List<int> picks)
	{
		List<int> lastList = new List<int>();
		return lastList;
	}

   
	void AddToLatestList(int lv)
	{
		latestLvs.Add(lv);
		// Keeps the newest 100 entries: the 101st add drops the oldest.
		while(latestLvs.Count > 100)
		{
			latestLvs.RemoveAt(0);
		}
		SaveLatestLvList();
	}
	
	List<int> LoadPickedLvList(ELevelDifficulty difficulty)
	{
		// An enum formats as its name, e.g. key_PickedLvList_Dif_2.
		string key = string.Format(key_PickedLvList, difficulty);
		return CommonFunction.ToIntList(PlayerPrefs.GetString(key, string.Empty), ',');
	}

	void SavePickedLvList (ELevelDifficulty difficulty, List<int> list)
	{
		string key = string.Format(key_PickedLvList, difficulty);
		PlayerPrefs.SetString(key, CommonFunction.ListToString(list, ','));
	}

	List<int> LoadLatestLvList()
	{
		return CommonFunction.ToIntList(PlayerPrefs.GetString(key_LatestLvList, string.Empty), ',');
	}
	
	void SaveLatestLvList()
	{
		PlayerPrefs.SetString(key_LatestLvList, CommonFunction.ListToString(latestLvs, ','));
	}
	
	bool IsFirstLoadLv()
	{
		return _isFirstLoadLv;
	}

	private string key_lastLvSourceID = "key_lastLvSourceID";
	int LoadLastLvSourceID()
	{
		return PlayerPrefs.GetInt(key_lastLvSourceID, 0);
	}

	public void SaveLastLvSourceID(int id)
	{
		PlayerPrefs.SetInt(key_lastLvSourceID, id);
	}

	/// <summary>
	/// Weight reads 1 for every instance and ignores assignments.
	/// </summary>
	protected class RandomLVData : IRandomObject
	{
		public int ID;
		public int Weight
		{
			get { return 1;}
			set { }
		}
		
	}
}
