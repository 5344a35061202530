/*
 * Reads the client's version pair ("base" and "new") from a bundled JSON resource or from a saved
 * copy under the documents path, and writes the pair back out. InitLocalVersionInfo rebuilds both
 * static instances but fills only Client. A saved file is used unless its "base" differs from the
 * bundled one, in which case the bundled values win. Save writes the same two keys that
 * InitLocalVersionInfo reads.
 */
using LitJson;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UpdateModel
{
    /// <summary>
    /// key最后的字符串名称 value 是文件大小
    /// </summary>
    public Dictionary<string, int> FileSizes = new Dictionary<string, int>();

    public static UpdateModel Client;
    public static UpdateModel Server;

    public int ClientVersion;
    public int CDNVersion;
    public string CDNUrl;
    public long FullFileSize;//总大小

    public static void InitLocalVersionInfo()
    {
        Client = new UpdateModel();
        Server = new UpdateModel();
        JsonData jd;
        // The bundled config is always loaded, because it is needed both as the fallback and as
        // the reference for the "base" check below.
        JsonData resConfig = JsonMapper.ToObject((Resources.Load("Config/version") as TextAsset).text);
        if (!File.Exists(PathInfo.DocumentPath + "Config/version" + ".json"))
        {
            jd = resConfig;
        }
        else
        {
            jd = Loader.GetJsonData("Config/version" + ".json", false);
            // For example, a bundled base of 5 and a saved base of 4 drop the saved file, so its
            // "new" value is ignored as well.
            if (jd["base"].ToInt() != resConfig["base"].ToInt())
            {
                jd = resConfig;
            }
        }
        Client.ClientVersion = jd["base"].ToInt();
        Client.CDNVersion = jd["new"].ToInt();
        Utils.Log(jd.ToJson());
    }

    public void Save()
    {
        JsonData data = new JsonData(JsonType.Object);
        data["base"] = ClientVersion;
        data["new"] = CDNVersion;
        Utils.Log("存储版本:" + CDNVersion);
        FileUtil.CreateFile("Config/version.json", data.ToJson());
    }

    public void FlushVersions()
    {
        JsonData data = Loader.GetJsonData("Config/version.json", true);
    }
    /// <summary>
    /// 需要下载的大小
    /// </summary>
    public float AllFileSize
    {
        get
        {
            // Divides by 1024 twice, so 5,242,880 gives 5.0.
            return FullFileSize / 1024f / 1024f;
        }
    }
}
