/*
 * One NPC user entry: user id, level, name and trump_support as raw JSON.
 */
using LitJson;
using UnityEngine;

public class NpcConfig : ConfigModel<NpcConfig>
{
    public int user_id;
    public int lv;
    public string name;
    public JsonData trump_support;
}
