/*
 * Loads level prefabs from Resources and caches them by source ID. Each GetLvBySourceID call
 * returns a new instance and starts an async load of the prefab for the following level, so the
 * next request can hit the cache. Initialize must run after LevelManager has created its ID
 * handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameLogic
{
public class LevelPreLoadHandler : MonoSingleton<LevelPreLoadHandler> {
    //这是一个容器，只存一个id，确保内存里不会有多个关卡同时存在
    Dictionary<LevelID,GameObject> _preLoadLvs = new Dictionary<LevelID, GameObject>();
    //这个是一个加载状态缓存，查看当前要加载的关卡是否正在加载
    List<LevelID> _loadingIDs = new List<LevelID>();
    const string LvPathFmt = "Prefabs/Level/Level_{0}_{1}";
    ILevelIDHandler _lvRandomHandler;

    public void Initialize()
    {
        _lvRandomHandler = LevelManager.Instance.LevelIDHandler;
    }

	//由随机算法获取到的原始关卡ID
	public GameObject GetLvBySourceID(LevelID id)
	{
		GameObject result = null;

		// An empty cache, as on the first call or after clearing, loads synchronously; a miss logs
		// a warning and then does the same.
		if(_preLoadLvs.Count == 0)
		{
			result = GetLvByIDImmediately(id);
		}
		else if (_preLoadLvs.ContainsKey(id))
		{
			result = _preLoadLvs[id];
		}
		else
		{
			if(_loadingIDs.Contains(id))
			{
				Debug.LogWarning("Get Level Obj When it's loading");
			}else
			{
				Debug.LogWarning("Preload Error Level Obj");
			}
			result = GetLvByIDImmediately(id);
		}

		GameObject go = Instantiate(result);
		// Preloads the source ID that the handler maps from the level after id.
		StartCoroutine (PreloadNextLv (_lvRandomHandler.GetLvSourceID(id.GetNextID())));
		return go;
	}

    //预加载代码
    IEnumerator PreloadNextLv(LevelID sourceID)
    {
        ResourceRequest requst = Resources.LoadAsync<GameObject>(GetLvPath(sourceID));
        _loadingIDs.Add(sourceID);
        yield return requst;
        _loadingIDs.Remove(sourceID);
        GameObject tmp = requst.asset as GameObject;
        // If the same ID was cached meanwhile, the first prefab stays.
        if(!_preLoadLvs.ContainsKey(sourceID))
        {
			_preLoadLvs.Add(sourceID, tmp);
        }
    }

    string GetLvPath(LevelID id)
    {
        // (3,2) gives Prefabs/Level/Level_3_2.
        return string.Format(LvPathFmt, id.FirID, id.SecID);
    }

    GameObject GetLvByIDImmediately(LevelID id)
    {
        GameObject tmpLv = Resources.Load<GameObject>(GetLvPath(id));
        if (!_preLoadLvs.ContainsKey(id))
        {
            _preLoadLvs.Add(id, tmpLv);
        }
        return tmpLv;
    }

	//为了测试文件读取问题
	public void ClearCurLvObj(LevelID lv)
	{
		LevelID id = _lvRandomHandler.GetLvSourceID (lv);
		if (_preLoadLvs.ContainsKey (id))
			_preLoadLvs.Remove (id);
	}

	public void ClearCurLvObj(int firID)
	{
		// Keys are collected first because removing from a Dictionary while enumerating its Keys
		// throws.
		List<LevelID> keys = new List<LevelID>();
		foreach (var item in _preLoadLvs.Keys) {
			if (item.FirID == firID)
				keys.Add (item);
		}

		for (int i = 0; i < keys.Count; i++) {
			_preLoadLvs.Remove (keys [i]);
		}
	}
}
}
