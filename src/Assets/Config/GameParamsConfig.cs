/*
 * Concrete serializable table of GameParams rows, loaded from Config/GameParams.
 */
using System;
namespace Assets.Config
{
    [Serializable]
    public class GameParamsConfig : ConfigBase<GameParams>
    {
    }
}
