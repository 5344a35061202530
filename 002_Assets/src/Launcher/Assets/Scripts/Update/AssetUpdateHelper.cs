/*
 * Runs the startup asset update as one coroutine on QWebRequest's persistent object, and publishes
 * state and progress through static fields that a view can poll. StartUpdate refuses a second run
 * while _running is set. Execute copies packaged files to the download folder and fetches the
 * server version. It downloads changed files only when the server's CDNVersion is higher and a CDN
 * URL is set, then loads the config tables. Every failure exit sets UpdateState back to None and
 * clears _running, so StartUpdate can be called again. DownloadAssets reports its failures to
 * Execute through the static _failed flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// 资源更新流程: 解压包内资源 -> 检查版本 -> 下载 CDN 上变化的文件 -> 加载配置表; 状态与进度供 UpdateView 显示
/// CDN 的 version.json 为 { "文件": 大小 }
/// </summary>
public class AssetUpdateHelper
{
    /// <summary>
    /// The current stage. It is None both before a run starts and after a failure.
    /// </summary>
    public static AssetUpdateState UpdateState = AssetUpdateState.None;

    public static float CopyStreaming2PresistentProgress;
    public static string CopyStreaming2PresistentProgressDescribe = string.Empty;

    /// <summary>
    /// True while changed files are being downloaded. It is reset to false on a failure and when
    /// the download loop ends.
    /// </summary>
    public static bool NeedUpdateLocalVersionFile;
    public static float AssetUpdateProgress;
    public static string AssetUpdateProgressDes = string.Empty;

    public static float LoadConfigProgress;
    public static string LoadConfigProgressDescribe = string.Empty;

    public static AssetUpdateDataModel Data = new AssetUpdateDataModel();

    private static bool _running;
    /// <summary>
    /// Set by DownloadAssets on failure and read by Execute right after it returns. It is reset
    /// before each download.
    /// </summary>
    private static bool _failed;

    public static void StartUpdate()
    {
        // A second call while an update is running is ignored. _running is cleared on success and
        // on each failure exit.
        if (_running)
        {
            return;
        }
        _running = true;
        QWebRequest.Run(Execute());
    }

    private static IEnumerator Execute()
    {
        yield return CopyStreaming2Presistent();

        UpdateState = AssetUpdateState.CheckVersion;
        // Local version info is read only once. Later runs reuse UpdateModel.Client.
        if (UpdateModel.Client == null)
        {
            UpdateModel.InitLocalVersionInfo();
        }
        bool gotVersion = false;
        UpdateRequest.GetVersion(() => gotVersion = true);
        // Stops waiting either when the version callback fires or when Request reports no pending
        // requests. The second case is treated below as a failed fetch.
        yield return new WaitUntil(() => gotVersion || Request.PendingCount == 0);
        if (!gotVersion)
        {
            UpdateState = AssetUpdateState.None;
            _running = false;
            AlertHelper.ErrorToUpdate(Request.LastError);
            yield break;
        }

        // Example: client CDNVersion 3 and server 4 with a URL set leads to a download. Equal
        // versions, or an empty URL, skip straight to loading configs.
        if (gotVersion && UpdateModel.Server.CDNVersion > UpdateModel.Client.CDNVersion && !string.IsNullOrEmpty(UpdateModel.Server.CDNUrl))
        {
            _failed = false;
            yield return DownloadAssets();
            if (_failed)
            {
                UpdateState = AssetUpdateState.None;
                _running = false;
                yield break;
            }
        }

        UpdateState = AssetUpdateState.LoadConfigs;
        LoadConfigProgress = 0f;
        LoadConfigProgressDescribe = "0/" + ConfigLoader.ConfigCount;
        // Yields one frame so the 0/N text can be shown, because LoadFromJson then runs within a
        // single frame.
        yield return null;
        ConfigLoader.LoadFromJson(false);
        LoadConfigProgress = 1f;
        LoadConfigProgressDescribe = ConfigLoader.ConfigCount + "/" + ConfigLoader.ConfigCount;

        UpdateState = AssetUpdateState.Finished;
        _running = false;
    }

    /// <summary>
    /// 包内 StreamingAssets 的资源第一次运行时拷到下载目录
    /// </summary>
    private static IEnumerator CopyStreaming2Presistent()
    {
        UpdateState = AssetUpdateState.CopyStreaming2Presistent;
        CopyStreaming2PresistentProgress = 0f;
        string from = PathInfo.StreamingPath;
        // A missing StreamingAssets folder gives an empty array, and the loop is skipped.
        string[] files = Directory.Exists(from) ? Directory.GetFiles(from, "*", SearchOption.AllDirectories) : new string[0];
        for (int i = 0; i < files.Length; i++)
        {
            // Builds the path relative to StreamingPath, with backslashes turned into '/', and
            // appends it directly to DocumentPath.
            string name = files[i].Substring(from.Length).Replace('\\', '/');
            string to = PathInfo.DocumentPath + name;
            // Files already present are never overwritten, so downloaded updates survive later
            // runs.
            if (!File.Exists(to))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(files[i], to);
            }
            // Example: the 5th of 40 files gives 5/40 and 0.125.
            CopyStreaming2PresistentProgress = (i + 1f) / files.Length;
            CopyStreaming2PresistentProgressDescribe = (i + 1) + "/" + files.Length;
            // Yields one frame after every 20 files (i = 19, 39, ...), so progress can be drawn
            // without a pause per file.
            if (i % 20 == 19)
            {
                yield return null;
            }
        }
        CopyStreaming2PresistentProgress = 1f;
    }

    private static IEnumerator DownloadAssets()
    {
        UpdateState = AssetUpdateState.DownloadAssets;
        UnityWebResponse<string> list = null;
        UpdateRequest.DownloadAssetVersions(r => list = r);
        // Waits for the list callback. No timeout is applied here.
        yield return new WaitUntil(() => list != null);
        if (!list.IsSuccess)
        {
            _failed = true;
            AlertHelper.ErrorToUpdate(list.error);
            yield break;
        }

        UpdateModel server = UpdateModel.Server;
        // Sizes and the total are rebuilt from the fresh list on each run.
        server.FileSizes.Clear();
        server.FullFileSize = 0;
        JsonData json = JsonMapper.ToObject(list.data);
        List<string> changed = new List<string>();
        foreach (string file in json.Keys)
        {
            int size = int.Parse(json[file].ToString());
            server.FileSizes[file] = size;
            // A file counts as changed when its recorded size differs (an unrecorded file reads
            // -1) or no copy exists in either folder. For example, recorded 1200 against server
            // 1500 is downloaded, and so is recorded 1500 with the file deleted.
            if (FileVersionMgr.I.GetFileSize(file) != size || string.IsNullOrEmpty(FileVersionMgr.I.GetFilePathByExist(file)))
            {
                changed.Add(file);
                // FullFileSize sums only the changed files and is the denominator of
                // AssetUpdateProgress.
                server.FullFileSize += size;
            }
        }
        Data.NeedUpdateFileSizes = server.AllFileSize;

        NeedUpdateLocalVersionFile = changed.Count > 0;
        AssetUpdateProgress = 0f;
        long done = 0;
        foreach (string file in changed)
        {
            // Bytes done are shown in megabytes, e.g. 3145728 bytes shows as 3.00.
            AssetUpdateProgressDes = string.Format("{0:F2}M/{1:F2}M", done / 1024f / 1024f, server.AllFileSize);
            UnityWebResponse<byte[]> resp = null;
            QWebRequest.DownloadBytes(server.CDNUrl + file, r => resp = r);
            yield return new WaitUpdateDownloadFiles(() => resp == null);
            if (!resp.IsSuccess)
            {
                // Sizes recorded so far exist only in memory, because files.json is saved after
                // the loop. A failed run therefore saves nothing.
                NeedUpdateLocalVersionFile = false;
                _failed = true;
                AlertHelper.ErrorToUpdate(resp.error);
                yield break;
            }
            string path = PathInfo.DocumentPath + file;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, resp.data);
            // The size is recorded only after the bytes are written, so a write that throws leaves
            // the old entry.
            FileVersionMgr.I.SetFile(file, server.FileSizes[file]);
            done += server.FileSizes[file];
            // Example: 2 MB done of 8 MB gives 0.25. A zero total reports 1.
            AssetUpdateProgress = server.FullFileSize > 0 ? (float)done / server.FullFileSize : 1f;
        }
        FileVersionMgr.I.SaveCurrentVersionFile();
        AssetUpdateProgressDes = string.Format("{0:F2}M/{0:F2}M", server.AllFileSize);
        NeedUpdateLocalVersionFile = false;
        // The client version advances only after every changed file is written. A failed run
        // therefore compares versions again and retries on the next start.
        UpdateModel.Client.CDNVersion = server.CDNVersion;
    }
}
