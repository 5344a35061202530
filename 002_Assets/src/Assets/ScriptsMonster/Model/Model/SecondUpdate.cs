/// <summary>
/// 每秒回调, 参数为经过的秒数
/// </summary>
public delegate void SecondUpdate(int seconds);
