/// <summary>
/// 每帧回调, 参数为本帧时长(秒)
/// </summary>
public delegate void DeltaTimeUpdate(float deltaTime);
