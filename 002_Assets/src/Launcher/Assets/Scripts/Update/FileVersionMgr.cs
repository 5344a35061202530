/*
 * Keeps an in-memory map from file name to size. The map is loaded from files.json in DocumentPath
 * when the singleton is first used and written back by SaveCurrentVersionFile. The update flow
 * compares these sizes against the server list, records each downloaded file with SetFile and
 * saves once at the end. GetFilePathByExist resolves a name to the download folder first, then
 * StreamingAssets, and returns an empty string when neither has it.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// 已下载资源的版本表 (PathInfo.DocumentPath/files.json: { "文件": 大小 }), 找文件时先下载目录后包内
/// </summary>
public class FileVersionMgr
{
    public const string VersionFile = "files.json";

    private static FileVersionMgr _instance;

    public static FileVersionMgr I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FileVersionMgr();
                _instance.LoadCurrentVersionFile();
            }
            return _instance;
        }
    }

    private Dictionary<string, long> _files = new Dictionary<string, long>();

    public void LoadCurrentVersionFile()
    {
        // Clearing first means a missing files.json leaves an empty map, so every file then reads
        // as size -1.
        _files.Clear();
        string path = PathInfo.DocumentPath + VersionFile;
        if (!File.Exists(path))
        {
            return;
        }
        JsonData json = JsonMapper.ToObject(File.ReadAllText(path));
        foreach (string key in json.Keys)
        {
            _files[key] = long.Parse(json[key].ToString());
        }
    }

    public void SaveCurrentVersionFile()
    {
        JsonData json = new JsonData();
        json.SetJsonType(JsonType.Object);
        foreach (KeyValuePair<string, long> kv in _files)
        {
            json[kv.Key] = kv.Value;
        }
        // Creates the folder in case nothing has been written there yet.
        Directory.CreateDirectory(PathInfo.DocumentPath);
        File.WriteAllText(PathInfo.DocumentPath + VersionFile, json.ToJson());
    }

    public long GetFileSize(string file)
    {
        long size;
        // -1 marks an unknown file and matches no nonnegative size from the server list.
        return _files.TryGetValue(file, out size) ? size : -1;
    }

    public void SetFile(string file, long size)
    {
        _files[file] = size;
    }

    /// <summary>
    /// 文件的完整路径: 下载目录有则用之, 否则包内 StreamingAssets, 都没有返回空
    /// </summary>
    public string GetFilePathByExist(string file)
    {
        string path = PathInfo.DocumentPath + file;
        if (File.Exists(path))
        {
            return path;
        }
        path = PathInfo.StreamingPath + file;
        if (File.Exists(path))
        {
            return path;
        }
        return string.Empty;
    }
}
