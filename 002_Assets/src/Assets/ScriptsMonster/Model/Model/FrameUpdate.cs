/// <summary>
/// 每帧回调
/// </summary>
public delegate void FrameUpdate();
