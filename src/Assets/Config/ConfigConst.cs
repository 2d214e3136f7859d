/*
 * Holds the path and namespace strings used to load and generate configs. The ones containing {0}
 * are string.Format patterns, and ConfigLoadTool fills ConfigLoadPath with the row type's short
 * name.
 */
using UnityEngine;
namespace Assets.Config
{
    public class ConfigConst
{
    //加载配置的路径
    public static string ConfigLoadPath = "Config/{0}";
    //保存创建的实体配置路径
    public static string DestinationPath = "Assets/Resources/Config/";
    //Excel表格存储路径
    public static string ExcelPath = "Assets/Excel";
    //声称的配置脚本路径
    public static string ConfigScriptPath = "Assets/Scripts/Config/";
    //命名空间
    public static string Namespace = "Assets.Config.{0}";
}
}
