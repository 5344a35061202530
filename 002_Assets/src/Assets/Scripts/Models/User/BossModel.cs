// Boss的通用数据（由服务器JSON映射）
public class BossModel
{
    public int bossId;      // EnemyConfig的ID
    public int level;       // 等级
    public int maxBlood;    // 总血量
    public int leftBlood;   // 剩余血量
}
