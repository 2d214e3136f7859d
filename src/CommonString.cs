using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds short UI messages in Chinese and English dictionaries, keyed by matching IDs and filled
/// once in the static constructor.
/// </summary>
public static class CommonString
{

    public static Dictionary<uint, string> ChineseStrings;
    public static Dictionary<uint, string> EnglistStrings;

    static CommonString()
    {
        ChineseStrings = new Dictionary<uint, string>();
        EnglistStrings = new Dictionary<uint, string>();
        ChineseStrings.Add(1, "广告尚在准备中");
        EnglistStrings.Add(1, "The Ads are loading");
        ChineseStrings.Add(2, "钻石不足");
        EnglistStrings.Add(2, "Lack of diamond");
    }

    public static string GetStringByID(uint id)
    {
        // Reads only the Chinese table, and an unknown id throws KeyNotFoundException.
        return ChineseStrings[id];
    }
}
