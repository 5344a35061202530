/*
 * Answers two story-condition checks by looking up enemy configs by name and comparing the linked
 * role models' love or star values.
 */
using AVG;



namespace AVG
{
public class HandlerCond
{
    public bool CheckLoveBig(string name1, string name2)
    {
        EnemyInfoConfig en = EnemyInfoConfig.GetConfigByName(name1);
        RoleModel rm1 = RoleModel.Get(en.role_id.ToString());
        var config = EnemyInfoConfig.GetConfigByName(name2);
        RoleModel rm2 = RoleModel.Get(config.role_id.ToString());
        if (rm1 == null || rm2 == null)
            return false;
        // Strict comparison, so equal love values give false.
        return rm1.love > rm2.love;
    }

    public bool CheckEvo(string name, string evo)
    {
        EnemyInfoConfig en = EnemyInfoConfig.GetConfigByName(name);
        // In test mode the result comes only from the flags: "0" passes during ChildHood,
        // otherwise only "1".
        if (Handlers.IsTest)
        {
            if (Handlers.ChildHood)
            {
                return evo == "0";
            }
            return evo == "1";
        }

        RoleModel rm1 = RoleModel.Get(en.role_id.ToString());
        if (rm1 == null)
            return false;
        // The evo string is converted with ToInt, so "2" passes only when star is 2.
        if (rm1.star == evo.ToInt())
            return true;
        return false;
    }
}
}
