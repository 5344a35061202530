public class Com_TeamData
{
    // 0 我方 1 敌方
    public int team;
}
