/*
 * Concrete serializable table of TestConfigData rows, loaded from Config/TestConfigData.
 */
using System;
namespace Assets.Config
{
    [Serializable]
    public class TestConfigDataConfig : ConfigBase<TestConfigData>
    {
    }
}
