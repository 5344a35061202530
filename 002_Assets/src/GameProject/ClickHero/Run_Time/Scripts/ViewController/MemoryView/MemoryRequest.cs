/*
 * Unlocks a memory on the server. On success it updates the user memory records and adds the id to
 * every owned memory in the same main_id group, then loads any rewards from the response.
 */
using LitJson;

public class MemoryRequest : Request
{
    // 解锁同组中的回忆，成功后该组已拥有的回忆里加上它
    public static void UnlockMemory(int memory_id)
    {
        PostData data = new PostData();
        data.Add("memory_id", memory_id);
        Post("Memory/ActiveMemory", data, (jd) =>
        {
            // The user memory records are updated only when the response is a JSON object.
            if (jd != null && jd.IsObject)
            {
                UserModel<MemoryModel, MemoryConfig>.UpdateFromJsonList(jd["user_memory"], "memory_id");
            }
            MemoryConfig config = ConfigModel<MemoryConfig>.Get(memory_id);
            foreach (MemoryModel model in MemoryModel.List(false))
            {
                // The Contains check keeps the id from being added twice when several responses
                // arrive.
                if (model.Config.main_id == config.main_id && !model.memory_ids.Contains(memory_id))
                {
                    model.memory_ids.Add(memory_id);
                }
            }
            RewardModel.LoadResponseData(jd);
        });
    }
}
