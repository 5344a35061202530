/// <summary>
/// 战斗单位的spine动作名，名字即spine中的动画名
/// </summary>
public enum BattleSpineAnimName
{
    death = 0,
    // 倒地：与 death 同值，死亡动作开始后即视为倒地
    idle1 = 0,
    death2 = 1,
    run = 2,
    charge = 3,
    // 以下动作中受击会播放受伤动作
    attack1 = 4,
    idle2 = 5,
    attack = 6,
    skill = 7,
    hurt = 8,
    buff = 9,
    win = 10,
    win2 = 11,
}
