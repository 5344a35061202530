/// <summary>
/// 分帧创建的对象：每帧取出几个调用 Create，CheckBounds 判断是否在视野内
/// </summary>
public interface IAutoShow
{
    /// <summary>
    /// Called once for each object when its turn comes in a frame's batch.
    /// </summary>
    void Create();
    /// <summary>
    /// Returns true while the object lies inside the visible area.
    /// </summary>
    bool CheckBounds();
}
