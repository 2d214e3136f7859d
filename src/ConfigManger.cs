/*
 * Loads the game-parameter table through ConfigLoadTool and exposes its row 1 as a cached
 * GameParams record; LoadConfig (via Initialize) must run before GameParam is first read.
 */
using Assets.Config;
using UnityEngine;

/// <summary>
/// Config
/// </summary>
public class ConfigManger : Singleton<ConfigManger>
{
    private Assets.Config.GameParams _gameParam;

    private Assets.Config.GameParamsConfig GameParams;

    public Assets.Config.GameParams GameParam
    {
        get
        {
            if(_gameParam == null)
                _gameParam = GameParams.GetData(1);

            return _gameParam;
        }
    }

    public void Initialize()
    {
        LoadConfig();
    }

    public void LoadConfig()
    {
        //游戏参数
        GameParams = ConfigLoadTool.LoadConfig<Assets.Config.GameParamsConfig, Assets.Config.GameParams>();

    }

}
