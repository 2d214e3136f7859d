/*
 * Elements of a weighted random pool expose a read-write integer Weight.
 */
namespace Assets.Script.RandomTool
{
    /// <summary>
    /// 随机池里的元素接口
    /// </summary>
    public interface IRandomObject
    {
        int Weight { get; set; }
    }
}
