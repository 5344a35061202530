/// <summary>
/// Pairs a battle entity with its current action, which starts at None.
/// </summary>
public class Com_Status
{
    public enum Action
    {
        None,
        Death,
        Free,
        Wait,
        Attack,
        Skill,
    }

    public BattleEntity entity;
    public Com_Status.Action action;
}
