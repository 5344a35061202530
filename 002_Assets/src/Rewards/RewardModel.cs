/*
 * Collects the rewards in a server JSON response into shared static state and turns them into
 * display data. LoadResponseData or LoadChangedData first clear everything through ResetData.
 * ParseAllRewards then walks the reward object and fills four kinds of state: fixed per-currency
 * instances, per-entry lists for trumps, items, materials and memories, batch totals, and
 * formatted strings in Tips. UI code reads either one clone per reward (GetSingleRewardList) or
 * one clone per category (GetBatchRewardList). Each RewardModel resolves its icon, frame, name,
 * description and the player's holdings by switching on its type and looking up config or user
 * models by id or uuid.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// A single reward: type selects the lookup each getter uses, id keys config tables, uuid keys
/// user-owned models, and num is the amount; a new instance defaults to the soul type.
/// </summary>
public class RewardModel {
    /// <summary>
    /// Set true only by ParseVELDEBEXFriendly and cleared by ResetData.
    /// </summary>
    public static bool HasTownFriendly = false;
    /// <summary>
    /// Set by every parse step that finds a reward field or entry; only ResetData clears it.
    /// </summary>
    public static bool NeedShow = false;
    public System.String uuid;
    public System.Int32 id;
    public System.Int32 num;
    public RewardType type = RewardType.soul;
    /// <summary>
    /// In the code here this is only ever written, by ResetData, to false.
    /// </summary>
    public static System.Boolean IgnoreReset = false;
    /// <summary>
    /// Fixed accumulators whose type never changes. Parsing writes their num and ResetData zeroes
    /// it, and readers receive clones so these instances stay owned by this class.
    /// </summary>
    public static RewardModel m_Exp = new RewardModel { type = RewardType.exp };
    public static RewardModel m_Gold = new RewardModel { type = RewardType.gold };
    public static RewardModel m_Soul = new RewardModel { type = RewardType.soul };
    public static RewardModel m_Faith = new RewardModel { type = RewardType.faith };
    public static RewardModel m_RoleCoin = new RewardModel { type = RewardType.rolecoin };
    public static RewardModel m_Friendly = new RewardModel { type = RewardType.friendly };
    /// <summary>
    /// Batch instances hold category totals for GetBatchRewardList: summed num for items and
    /// materials, entry counts for trumps and memories.
    /// </summary>
    public static RewardModel m_BatchTrump = new RewardModel { type = RewardType.trump };
    public static RewardModel m_BatchMat = new RewardModel { type = RewardType.mat };
    public static RewardModel m_BatchItem = new RewardModel { type = RewardType.item };
    public static RewardModel m_BatchMemory = new RewardModel { type = RewardType.memory };

    /// <summary>
    /// Per-entry lists that parsers append to and only ResetData clears; GetResModels hands out
    /// these same list objects.
    /// </summary>
    public static List<RewardModel> TrumpRewards = new List<RewardModel>();
    public static List<RewardModel> ItemRewards = new List<RewardModel>();
    public static List<RewardModel> MatRewards = new List<RewardModel>();
    public static List<RewardModel> MemoryRewards = new List<RewardModel>();

    /// <summary>
    /// Kept apart from m_Friendly and filled only by ParseVELDEBEXFriendly; ResetData does not
    /// touch it, so it keeps its last values.
    /// </summary>
    public static RewardModel FriendlyReward = new RewardModel();

    /// <summary>
    /// One formatted line per reward category, added in the order the parse steps run.
    /// </summary>
    public static List<String> Tips = new List<String>();

    /// <summary>
    /// Null means no warning; built by ParseMailTips and not cleared by ResetData.
    /// </summary>
    public static String NeedWarning = null;

    public static RewardShowState rewardShowState = RewardShowState.None;

    /// <summary>
    /// A name and the amount 500 format to "&lt;name&gt; x500".
    /// </summary>
    private const String MailTipFormat = "{0} x{1}";

    public static string friendlyTip;

    public RewardModel() {
    }

    /// <summary>
    /// Copies only the four instance fields, so callers can edit the copy without changing the
    /// static accumulators or list entries.
    /// </summary>
    public RewardModel Clone() {
        var clone = new RewardModel { uuid = uuid, id = id, num = num, type = type };
        return clone;
    }

    /// <summary>
    /// Currency-like types read fixed ItemConfig entries, item and mat read their own id, and
    /// memory reads MemoryConfig by id. Role and trump fetch the owned model by uuid, so that model
    /// must already be loaded. Unlisted types such as ap, role_exp and skin fall through to null.
    /// </summary>
    public SpriteInfo GetIcon() {
        switch (type) {
            case RewardType.exp:
                return ConfigModel<ItemConfig>.Get(12).GetIcon();
            case RewardType.soul:
                return ConfigModel<ItemConfig>.Get(10).GetIcon();
            case RewardType.gold:
                return ConfigModel<ItemConfig>.Get(9).GetIcon();
            case RewardType.faith:
                return ConfigModel<ItemConfig>.Get(8).GetIcon();
            case RewardType.mat:
            case RewardType.item:
                return ConfigModel<ItemConfig>.Get(id).GetIcon();
            case RewardType.role:
                return UserModel<RoleModel, RoleConfig>.Get(uuid).GetIcon();
            case RewardType.trump:
                return UserModel<TrumpModel, TrumpConfig>.Get(uuid).Config.GetIcon();
            case RewardType.memory:
                return ConfigModel<MemoryConfig>.Get(id).GetIcon();
            case RewardType.friendly:
                return ConfigModel<ItemConfig>.Get(11).GetIcon(); ;
            case RewardType.rolecoin:
                return ConfigModel<ItemConfig>.Get(6).GetIcon();
        }
        return null;
    }

    /// <summary>
    /// Items, materials, trumps and memories share one aggregate icon here, because the batch list
    /// shows them as single category entries; role and unlisted types return null.
    /// </summary>
    public SpriteInfo GetBatchIcon() {
        switch (type) {
            case RewardType.exp:
                return ConfigModel<ItemConfig>.Get(12).GetIcon();
            case RewardType.soul:
                return GameImageTool.GetSoulIcon();
            case RewardType.gold:
                return GameImageTool.GetGoldIcon();
            case RewardType.faith:
                return GameImageTool.GetFaithIcon();
            case RewardType.mat:
            case RewardType.item:
            case RewardType.trump:
            case RewardType.memory:
                return GameImageTool.GetBatchIcon();
            case RewardType.friendly:
                return ConfigModel<ItemConfig>.Get(11).GetIcon(); ;
            case RewardType.rolecoin:
                return ConfigModel<ItemConfig>.Get(6).GetIcon();
        }
        return null;
    }

    /// <summary>
    /// Uses the same keys as GetIcon, but role reads its frame through Config and memory uses the
    /// memory frame instead of an item frame.
    /// </summary>
    public SpriteInfo GetFrameBG() {
        switch (type) {
            case RewardType.exp:
                return ConfigModel<ItemConfig>.Get(12).GetFrameBG();
            case RewardType.soul:
                return ConfigModel<ItemConfig>.Get(10).GetFrameBG();
            case RewardType.gold:
                return ConfigModel<ItemConfig>.Get(9).GetFrameBG();
            case RewardType.faith:
                return ConfigModel<ItemConfig>.Get(8).GetFrameBG();
            case RewardType.mat:
            case RewardType.item:
                return ConfigModel<ItemConfig>.Get(id).GetFrameBG();
            case RewardType.role:
                return UserModel<RoleModel, RoleConfig>.Get(uuid).Config.GetFrameBG();
            case RewardType.trump:
                return UserModel<TrumpModel, TrumpConfig>.Get(uuid).Config.GetFrameBG();
            case RewardType.memory:
                return ConfigModel<MemoryConfig>.Get(id).GetMemoryFrame();
            case RewardType.friendly:
                return ConfigModel<ItemConfig>.Get(11).GetFrameBG();
            case RewardType.rolecoin:
                return ConfigModel<ItemConfig>.Get(6).GetFrameBG();
        }
        return null;
    }

    /// <summary>
    /// Only trump and memory rewards have this extra frame; every other type returns null.
    /// </summary>
    public SpriteInfo GetFrame() {
        switch (type) {
            case RewardType.trump:
                return UserModel<TrumpModel, TrumpConfig>.Get(uuid).Config.GetRarityFrame();
            case RewardType.memory:
                return ConfigModel<MemoryConfig>.Get(id).GetMemoryFrame();
        }
        return null;
    }

    /// <summary>
    /// Element icons exist only for trumps; other types return null.
    /// </summary>
    public SpriteInfo GetElement() {
        switch (type) {
            case RewardType.trump:
                return UserModel<TrumpModel, TrumpConfig>.Get(uuid).Config.GetElementIcon();
        }
        return null;
    }

    /// <summary>
    /// Currency names come from TextConfig text ids, items and materials from item_name, and roles
    /// from the owned role's nickname. Memory is looked up through UserModel by uuid, unlike
    /// GetIcon, which uses MemoryConfig by id. ParseMemorys sets both keys to the same number, so
    /// both lookups resolve. Unlisted types return the fixed fallback string.
    /// </summary>
    public String GetName() {
        switch (type) {
            case RewardType.exp:
                return TextConfig.Tr(11700015);
            case RewardType.ap:
                return TextConfig.Tr(11700001);
            case RewardType.soul:
                return TextConfig.Tr(11700002);
            case RewardType.gold:
                return TextConfig.Tr(11700003);
            case RewardType.faith:
                return TextConfig.Tr(11700004);
            case RewardType.item:
                return ConfigModel<ItemConfig>.Get(id).item_name;
            case RewardType.mat:
                return ConfigModel<ItemConfig>.Get(id).item_name;
            case RewardType.role:
                return UserModel<RoleModel, RoleConfig>.Get(uuid).GetNickName();
            case RewardType.trump:
                return UserModel<TrumpModel, TrumpConfig>.Get(uuid).Config.trump_name;
            case RewardType.memory:
                return UserModel<MemoryModel, MemoryConfig>.Get(uuid).Config.name;
            case RewardType.friendly:
                return ConfigModel<ItemConfig>.Get(11).item_name;
            case RewardType.rolecoin:
                return TextConfig.Tr(11700016);
        }
        return "#$dbd622d5$#";
    }

    /// <summary>
    /// Category labels for aggregate rows. The trump, item and memory text ids match those
    /// ParseTrumps, ParseItems and ParseMemorys put into Tips. Role has no case and returns the
    /// fallback.
    /// </summary>
    public String GetBatchName() {
        switch (type) {
            case RewardType.exp:
                return TextConfig.Tr(11700015);
            case RewardType.ap:
                return TextConfig.Tr(11700001);
            case RewardType.soul:
                return TextConfig.Tr(11700002);
            case RewardType.gold:
                return TextConfig.Tr(11700003);
            case RewardType.faith:
                return TextConfig.Tr(11700004);
            case RewardType.item:
                return TextConfig.Tr(11700009);
            case RewardType.mat:
                return TextConfig.Tr(11700013);
            case RewardType.trump:
                return TextConfig.Tr(11700008);
            case RewardType.memory:
                return TextConfig.Tr(11700014);
            case RewardType.friendly:
                return ConfigModel<ItemConfig>.Get(11).item_name;
            case RewardType.rolecoin:
                return TextConfig.Tr(11700016);
        }
        return "#$73a904fd$#";
    }

    /// <summary>
    /// Covers more types than GetName, including ap, role_exp and skin. Role is read from
    /// RoleConfig by id, not by uuid. Skin first resolves its role_id through SkinConfig and then
    /// returns that role's description.
    /// </summary>
    public string GetDescribe() {
        switch (type) {
            case RewardType.ap:
                return ConfigModel<ItemConfig>.Get(7).description;
            case RewardType.soul:
                return ConfigModel<ItemConfig>.Get(10).description;
            case RewardType.gold:
                return ConfigModel<ItemConfig>.Get(9).description;
            case RewardType.faith:
                return ConfigModel<ItemConfig>.Get(8).description;
            case RewardType.exp:
                return ConfigModel<ItemConfig>.Get(12).description;
            case RewardType.role_exp:
                return ConfigModel<ItemConfig>.Get(13).description;
            case RewardType.friendly:
                return ConfigModel<ItemConfig>.Get(11).description;
            case RewardType.item:
                return ConfigModel<ItemConfig>.Get(id).description;
            case RewardType.mat:
                return ConfigModel<ItemConfig>.Get(id).description;
            case RewardType.role:
                return ConfigModel<RoleConfig>.Get(id).description;
            case RewardType.trump:
                return UserModel<TrumpModel, TrumpConfig>.Get(uuid).Config.description;
            case RewardType.memory:
                return ConfigModel<MemoryConfig>.Get(id).description;
            case RewardType.skin:
                return ConfigModel<RoleConfig>.Get(ConfigModel<SkinConfig>.Get(id).role_id).description;
            case RewardType.rolecoin:
                return ConfigModel<ItemConfig>.Get(6).description;
        }
        return "#$1088ab51$#";
    }

    /// <summary>
    /// Returns what the player currently holds, not the reward amount. Faith adds free and paid
    /// faith, e.g. 20 free plus 30 paid gives 50. Items and materials return the inventory count
    /// for id, and every other type returns 0.
    /// </summary>
    public long GetMax() {
        switch (type) {
            case RewardType.ap:
                return PlayerModel.ap;
            case RewardType.soul:
                return PlayerModel.soul;
            case RewardType.gold:
                return PlayerModel.gold;
            case RewardType.faith:
                return PlayerModel.faith_free + PlayerModel.faith;
            case RewardType.friendly:
                return PlayerModel.friendly;
            case RewardType.item:
            case RewardType.mat:
                return ItemModel.GetCount(id);
            case RewardType.rolecoin:
                return PlayerModel.roleCoin;
        }
        return 0;
    }

    /// <summary>
    /// Must run before a parse pass, because parsers append to the lists and Tips and compute
    /// totals over whole lists. It leaves NeedWarning, FriendlyReward and the accumulators' types
    /// as they are.
    /// </summary>
    public static void ResetData() {
        m_Exp.num = 0;
        m_Gold.num = 0;
        m_Soul.num = 0;
        m_Faith.num = 0;
        m_RoleCoin.num = 0;
        m_Friendly.num = 0;
        m_BatchItem.num = 0;
        m_BatchMat.num = 0;
        m_BatchTrump.num = 0;
        m_BatchMemory.num = 0;
        ItemRewards.Clear();
        MatRewards.Clear();
        MemoryRewards.Clear();
        TrumpRewards.Clear();
        IgnoreReset = false;
        NeedShow = false;
        Tips.Clear();
        rewardShowState = RewardShowState.None;

        friendlyTip = string.Empty;
        HasTownFriendly = false;
    }

    /// <summary>
    /// Not called by ParseAllRewards, so callers run it separately and after ResetData, which would
    /// clear friendlyTip and HasTownFriendly. The tip gets friendly_num then friendly as format
    /// arguments, while FriendlyReward.num takes the friendly value.
    /// </summary>
    public static void ParseVELDEBEXFriendly(JsonData reward) {
        // 白羊星
        JsonData friendlyJson = reward["friendly"];
        if (!friendlyJson.IsEmpty()) {
            int num = reward["friendly_num"].ToInt();
            int value = reward["friendly"].ToInt();
            friendlyTip = TextConfig.Tr(10102010, num, value);
            FriendlyReward.type = RewardType.friendly;
            FriendlyReward.num = value;
            HasTownFriendly = true;
        }
    }

    /// <summary>
    /// Each present field sets its accumulator, marks NeedShow and usually adds a tip built from
    /// GetName and the amount.
    /// </summary>
    private static void ParseCommonRes(JsonData reward) {
        if (reward == null || reward.IsArray) return;

        // 经验
        var exp = reward["exp"];
        if (exp != null) {
            m_Exp.num = exp.ToInt();
            NeedShow = true;
            Tips.Add(String.Format(MailTipFormat, m_Exp.GetName(), m_Exp.num));
        }
        // 金币
        JsonData gold = reward["gold"];
        if (gold != null) {
            m_Gold.num = gold.ToInt();
            Tips.Add(String.Format(MailTipFormat, m_Gold.GetName(), m_Gold.num));
            NeedShow = true;
        }
        // 灵魂
        JsonData soul = reward["soul"];
        if (soul != null) {
            m_Soul.num = soul.ToInt();
            NeedShow = true;
            Tips.Add(String.Format(MailTipFormat, m_Soul.GetName(), m_Soul.num));
        }
        // 信仰
        JsonData faith = reward["faith"];
        // Faith and faith_free are summed before a single tip is added. For example, faith 30 and
        // faith_free 20 give m_Faith.num 50 and one "<name> x50" line. If only faith_free is
        // present, it adds onto the value ResetData left at 0.
        if (faith != null) {
            m_Faith.num = faith.ToInt();
            NeedShow = true;
        }
        JsonData faith_free = reward["faith_free"];
        if (faith_free != null) {
            m_Faith.num += faith_free.ToInt();
            NeedShow = true;
        }
        // A zero total adds no tip, even though NeedShow may already be set.
        if (m_Faith.num > 0) {
            Tips.Add(String.Format(MailTipFormat, m_Faith.GetName(), m_Faith.num));
        }
        // 友情
        JsonData friendly = reward["friendly"];
        if (friendly != null) {
            // Adds rather than assigns, so the result includes whatever m_Friendly held before;
            // after ResetData that is 0.
            m_Friendly.num += friendly.ToInt();
            NeedShow = true;
            Tips.Add(String.Format(MailTipFormat, m_Friendly.GetName(), m_Friendly.num));
        }

        JsonData roleCoin = reward["rolecoin"];
        if (roleCoin != null) {
            m_RoleCoin.num = roleCoin.ToInt();
            NeedShow = true;
            Tips.Add(String.Format(MailTipFormat, m_RoleCoin.GetName(), m_RoleCoin.num));
        }
    }

    /// <summary>
    /// Each array entry becomes one trump reward with num 1, keyed by its trump_uuid. The getters
    /// later fetch that uuid from the user's trump models.
    /// </summary>
    private static void ParseTrumps(JsonData reward) {
        if (reward == null || reward.IsArray) return;
        JsonData trumps = reward["trump"];
        if (trumps != null) {
            const string TRUMP_UUID = "trump_uuid";
            IList<JsonData> dataList = trumps.ToArray();
            foreach (JsonData trumpData in dataList) {
                string uuid = trumpData[TRUMP_UUID].ToString();
                RewardModel model = new RewardModel();
                model.type = RewardType.trump;
                model.uuid = uuid;
                model.num = 1;
                TrumpRewards.Add(model);
                NeedShow = true;
            }
            // Counts the whole TrumpRewards list. For three entries after a reset, the tip reads
            // "<label> x3" and m_BatchTrump.num becomes 3.
            var total = TrumpRewards.Count;
            if (total > 0) {
                Tips.Add(String.Format(MailTipFormat, TextConfig.Tr(11700008), total));
                m_BatchTrump.num = total;
            }
        }
    }

    private static void ParseItems(JsonData reward) {
        if (reward == null || reward.IsArray) return;
        // 道具
        JsonData items = reward["item"];
        if (items != null) {
            IList<JsonData> dataList = items.ToArray();
            foreach (JsonData data in dataList) {
                int itemID = data["item_id"].ToInt();
                RewardModel model = new RewardModel();
                model.id = itemID;
                ItemConfig config = ConfigModel<ItemConfig>.Get(itemID);
                model.num = data["num"].ToInt();
                // Config item_type 14 sends the entry to MatRewards as mat; every other type goes
                // to ItemRewards as item.
                if (config.item_type == 14) {
                    model.type = RewardType.mat;
                    MatRewards.Add(model);
                } else {
                    model.type = RewardType.item;
                    ItemRewards.Add(model);
                }
                NeedShow = true;
            }
            // Items are totalled by amount, not entry count. Entries with num 3 and 5 give a tip
            // of x8 and m_BatchItem.num 8.
            var total = ItemRewards.Count;
            int itemCount = 0;
            if (total > 0) {
                for (int i = 0; i < total; i++) {
                    itemCount += ItemRewards[i].num;
                }

                Utils.Log("ItemRewards " + itemCount);
                Tips.Add(String.Format(MailTipFormat, TextConfig.Tr(11700009), itemCount));
                m_BatchItem.num = itemCount;
            }

            // total and itemCount are reused for the material list, with itemCount restarted at 0.
            total = MatRewards.Count;
            itemCount = 0;
            if (total > 0) {
                for (int i = 0; i < total; i++) {
                    itemCount += MatRewards[i].num;
                }
                Utils.Log("MatRewards " + itemCount);
                Tips.Add(String.Format(MailTipFormat, TextConfig.Tr(11700009), itemCount));
                m_BatchMat.num = itemCount;
            }
        }
    }

    /// <summary>
    /// memory_id is an array of integers. Each one becomes a reward with num 1, the integer as id
    /// and its text as uuid, so both id-keyed and uuid-keyed getters can find it.
    /// </summary>
    private static void ParseMemorys(JsonData data) {
        if (data == null || data.IsArray) return;
        // 记忆碎片
        JsonData memoryID = data["memory_id"];
        if (memoryID != null) {
            IList<JsonData> dataList = memoryID.ToArray();
            foreach (JsonData mID in dataList) {
                int mIDValue = mID.ToInt();
                RewardModel model = new RewardModel();
                model.type = RewardType.memory;
                model.uuid = mIDValue.ToString();
                model.id = mIDValue;
                model.num = 1;
                MemoryRewards.Add(model);
                NeedShow = true;
            }
            var total = MemoryRewards.Count;
            if (total > 0) {
                Tips.Add(String.Format(MailTipFormat, TextConfig.Tr(11700014), total));
                m_BatchMemory.num = total;
            }
        }
    }

    public static void ParserRewards(JsonData data) {
        if (data == null || data.IsArray) return;
    }

    public static void ParserRewards2(JsonData changed) {
        if (changed == null || changed.IsArray) return;
    }

    /// <summary>
    /// The reset happens before any validation, so a null or malformed response still leaves all
    /// reward state cleared. Rewards are read from data.changed.reward.
    /// </summary>
    public static void LoadResponseData(JsonData data) {
        ResetData();
        if (data == null || data.IsArray) return;
        JsonData changed = data["changed"];
        if (changed == null || changed.IsArray) return;
        JsonData reward = changed["reward"];
        if (reward == null || reward.IsArray) return;
        ParseAllRewards(reward);
    }

    /// <summary>
    /// Same as LoadResponseData for callers that already hold the changed object.
    /// </summary>
    public static void LoadChangedData(JsonData changedData) {
        ResetData();
        if (changedData == null || changedData.IsArray) return;
        JsonData reward = changedData["reward"];
        if (reward == null || reward.IsArray) return;
        ParseAllRewards(reward);
    }

    /// <summary>
    /// Does not reset, and its call order sets the Tips order: currencies, trumps, items and
    /// materials, then memories.
    /// </summary>
    public static void ParseAllRewards(JsonData reward) {
        if (reward == null || reward.IsArray) return;
        ParseCommonRes(reward);
        ParseTrumps(reward);
        ParseItems(reward);
        ParseMemorys(reward);
    }

    /// <summary>
    /// Only "trump" entries in the full array count. The first starts the warning text and later
    /// ones append to it. After the loop, one closing text is appended if any warning exists, so
    /// two "trump" entries produce base, append, then closing text.
    /// </summary>
    public static void ParseMailTips(JsonData data) {
        if (data == null || data.IsArray) return;
        JsonData fullData = data["full"];
        if (fullData != null) {
            IList<JsonData> list = fullData.ToArray();
            foreach (JsonData item in list) {
                string full = item.ToString();
                if (full.Equals("trump")) {
                    if (NeedWarning == null) {
                        NeedWarning = TextConfig.Tr(11700005);
                    } else {
                        NeedWarning += TextConfig.Tr(11700006);
                    }
                }
            }
        }

        if (NeedWarning != null) {
            NeedWarning += TextConfig.Tr(11700007);
        }
    }

    /// <summary>
    /// Clones each currency accumulator with a positive amount, then every memory, trump, material
    /// and item entry in that order. Batch totals are left out.
    /// </summary>
    public static List<RewardModel> GetSingleRewardList() {
        List<RewardModel> list = new List<RewardModel>();
        if (m_Exp.num > 0) list.Add(m_Exp.Clone());
        if (m_Gold.num > 0) list.Add(m_Gold.Clone());
        if (m_Soul.num > 0) list.Add(m_Soul.Clone());
        if (m_Faith.num > 0) list.Add(m_Faith.Clone());
        if (m_RoleCoin.num > 0) list.Add(m_RoleCoin.Clone());
        if (m_Friendly.num > 0) list.Add(m_Friendly.Clone());
        foreach (RewardModel memory in MemoryRewards) {
            list.Add(memory.Clone());
        }
        foreach (RewardModel trump in TrumpRewards) {
            list.Add(trump.Clone());
        }
        foreach (RewardModel mat in MatRewards) {
            list.Add(mat.Clone());
        }
        foreach (RewardModel item in ItemRewards) {
            list.Add(item.Clone());
        }
        return list;
    }

    /// <summary>
    /// One clone per category with a positive amount: currencies first, then the item, material,
    /// trump and memory totals.
    /// </summary>
    public static List<RewardModel> GetBatchRewardList() {
        List<RewardModel> list = new List<RewardModel>();
        if (m_Exp.num > 0) list.Add(m_Exp.Clone());
        if (m_Gold.num > 0) list.Add(m_Gold.Clone());
        if (m_Soul.num > 0) list.Add(m_Soul.Clone());
        if (m_Faith.num > 0) list.Add(m_Faith.Clone());
        if (m_RoleCoin.num > 0) list.Add(m_RoleCoin.Clone());
        if (m_Friendly.num > 0) list.Add(m_Friendly.Clone());
        if (m_BatchItem.num > 0) list.Add(m_BatchItem.Clone());
        if (m_BatchMat.num > 0) list.Add(m_BatchMat.Clone());
        if (m_BatchTrump.num > 0) list.Add(m_BatchTrump.Clone());
        if (m_BatchMemory.num > 0) list.Add(m_BatchMemory.Clone());
        return list;
    }

    /// <summary>
    /// Returns live state rather than copies. List types return the static lists themselves, and
    /// currency types wrap the static accumulator in a new list, so editing an element changes
    /// shared state. Ap, role, skin, exp, role_exp and unknown types return null.
    /// </summary>
    public static List<RewardModel> GetResModels(RewardType type) {
        switch (type) {
            case RewardType.ap:
                break;
            case RewardType.gold:
                return new List<RewardModel> { m_Gold };
            case RewardType.faith:
                return new List<RewardModel> { m_Faith };
            case RewardType.soul:
                return new List<RewardModel> { m_Soul };
            case RewardType.item:
                return ItemRewards;
            case RewardType.mat:
                return MatRewards;
            case RewardType.role:
                break;
            case RewardType.trump:
                return TrumpRewards;
            case RewardType.memory:
                return MemoryRewards;
            case RewardType.skin:
                break;
            case RewardType.exp:
                break;
            case RewardType.role_exp:
                break;
            case RewardType.friendly:
                return new List<RewardModel> { m_Friendly };
            case RewardType.rolecoin:
                return new List<RewardModel> { m_RoleCoin };
            default:
                break;
        }
        return null;
    }
}
