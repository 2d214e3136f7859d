/*
 * Concrete serializable table of ConstStringData rows, loaded from Config/ConstStringData.
 */
using System;
namespace Assets.Config
{
    [Serializable]
    public class ConstStringDataConfig : ConfigBase<ConstStringData>
    {
    }
}
