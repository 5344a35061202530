/*
 * Reads, writes, copies and deletes files and folders, and builds the remote asset URLs and local
 * storage paths that the rest of the game uses. A relative asset path is joined to a shared,
 * settable URL prefix for downloads, and to the persistent data folder for storage. The write
 * helpers create any missing parent folder before creating the file. Most methods catch
 * exceptions, log them through Utils, and return false, null or an empty string instead of
 * throwing. CheckDir is the exception: it logs and then rethrows.
 */
using System;
using System.IO;
using UnityEngine;

public class FileUtil
{
    public FileUtil()
    {
    }

    #region 文件URL & 本地存储位置

    //资源Url
    private static string assetURLDir = "http://res.game.example/game/ANDROID/";

    public static string AssetURLDir
    {
        set { assetURLDir = value; }
        get { return assetURLDir; }
    }

    //本地存储路径
    public static string StorePathDir
    {
        get { return Application.persistentDataPath + "/"; }
    }

    //取URL
    public static string GetURL(string assetPath)
    {
        return assetURLDir + assetPath;
    }

    //设置资源URL
    public static void SetAssetURL(string assetDir)
    {
        // The stored prefix always ends in "/", so GetURL can append a relative path directly.
        assetURLDir = assetDir + "/" + Request.Platform + "/";
    }

    #endregion

    public static string GetStoreName(string assetPath)
    {
        return StorePathDir + assetPath;
    }

    /// <summary>
    /// Every "." in the path is replaced, not just the extension dot, so "ui/main.ab" becomes
    /// "ui/maintemp.ab" and "a.b.c" becomes "atemp.btemp.c".
    /// </summary>
    public static string GetTempStoreName(string assetPath)
    {
        var tempName = assetPath.Replace(".", "temp.");
        return StorePathDir + tempName;
    }

    //检查文件是否存在
    public static bool CheckFileExist(string filePath)
    {
        var fileName = GetStoreName(filePath);
        return File.Exists(fileName);
    }

    /// <summary>
    /// 保存文件method 1
    /// </summary>
    /// <param name="filePath">保存路径</param>
    /// <param name="array">文件数组</param>
    /// <param name="startIndex">开始保存的位置</param>
    public static bool CreateFile(string filePath, byte[] array, int startIndex = 0, int count = 0)
    {
        try
        {
            var fileName = GetStoreName(filePath);
            // Takes the part before the last "/" as the folder to create; this assumes the full
            // path uses "/" separators.
            CheckDir(fileName.Substring(0, fileName.LastIndexOf(@"/")));

            var writer = File.Create(fileName);
            // A count of zero or less means the whole array, so with a 100-byte array and the
            // defaults, all 100 bytes are written from index 0.
            if (count <= 0)
            {
                count = array.Length;
            }
            writer.Write(array, startIndex, count);
            writer.Close();
            writer = null;
            return true;
        }
        catch (Exception ex)
        {
            Utils.Log(ex.Message);
            return false;
        }
    }

    public static bool CreateFile(string filePath, string content)
    {
        try
        {
            // Roots the path at PathInfo.DocumentPath rather than StorePathDir, so the text and
            // byte overloads can write to different folders.
            var filename = PathInfo.DocumentPath + filePath;
            var dir = filename.Substring(0, filename.LastIndexOf(@"/"));
            CheckDir(dir);
            var stream = File.Create(filename);
            var writer = new StreamWriter(stream);
            writer.Write(content);
            writer.Close();
            stream.Close();
            stream = null;
            return true;
        }
        catch (Exception ex)
        {
            Utils.Log(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Expects a full path; a missing file raises inside the try and comes back as an empty string,
    /// not null.
    /// </summary>
    public static string GetLocalFileString(string filePath)
    {
        try
        {
            StreamReader reader = new StreamReader(filePath, true);
            var fileString = reader.ReadToEnd();
            reader.Close();
            return fileString;
        }
        catch (Exception ex)
        {
            Utils.Log(ex.Message);
            return string.Empty;
        }
    }

    /// <summary>
    /// 获取某个文件的内容
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    public static string GetFileString(string Name)
    {
        try
        {
            var filePath = GetStoreName(Name);
            // Returns null for a missing file but an empty string for a read error, so callers can
            // tell the two cases apart.
            if (!File.Exists(filePath))
            {
                return null;
            }
            var reader = new StreamReader(filePath, true);
            var fileString = reader.ReadToEnd();
            reader.Close();
            return fileString;
        }
        catch (Exception ex)
        {
            Utils.Log(ex.Message);
            return string.Empty;
        }
    }

    public static string GetFullPathString(string filePath)
    {
        try
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            var reader = new StreamReader(filePath, true);
            var fileString = reader.ReadToEnd();
            reader.Close();
            return fileString;
        }
        catch (Exception ex)
        {
            Utils.Log(ex.Message);
            return string.Empty;
        }
    }

    public static void WriteFileString(string filePath, string content)
    {
        try
        {
            // Unlike CreateFile, this does not create missing folders, so the parent folder must
            // already exist.
            StreamWriter writer = new StreamWriter(filePath);
            writer.Write(content);
            writer.Close();
        }
        catch (Exception ex)
        {
            Utils.Log(ex.Message);
        }
    }

    //检查文件夹
    public static bool CheckDir(string path)
    {
        try
        {
            string temp = path;
            // Removes one trailing "/" before the existence check, so "a/b/" and "a/b" test the
            // same folder.
            if (path.EndsWith("/"))
            {
                int i = path.LastIndexOf("/");
                temp = path.Substring(0, i);
            }
            if (!Directory.Exists(temp))
            {
                Directory.CreateDirectory(temp);
                // False means the folder was just created and true means it already existed; both
                // leave the folder in place.
                return false;
            }
            return true;
        }
        catch (Exception ex)
        {
            Utils.Log("Utils.Log：" + ex.Message);
            throw;
        }
    }

    /// <summary>
    /// Takes a file path and makes sure its parent folder exists.
    /// </summary>
    public static void CheckDirectory(string path)
    {
        path = Path.GetDirectoryName(path);
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    public static bool CheckFile(string path)
    {
        return File.Exists(path);
    }

    //取得文件大小
    public static int GetFileSize(string path)
    {
        // Returns 0 for a missing file, so a result of 0 does not prove the file exists.
        int count = 0;
        if (File.Exists(path))
        {
            FileInfo info = new FileInfo(path);
            count = (int)info.Length;
        }
        return count;
    }

    //删除文件
    public static void DeleteFile(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        catch (Exception e)
        {
            Utils.LogError(e.Message);
        }
    }

    //删除文件夹
    public static void DeleteDirectory(string path)
    {
        try
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
        catch (Exception e)
        {
            Utils.LogError(e.Message);
        }
    }

    /// <summary>
    /// Both files must exist, which is why CopyFile calls this only after the copy has finished.
    /// </summary>
    public static void CopyFileTime(string sourcePath, string destPath)
    {
        FileInfo srcInfo = new FileInfo(sourcePath);
        FileInfo destInfo = new FileInfo(destPath);
        destInfo.CreationTime = srcInfo.CreationTime;
        destInfo.LastAccessTime = srcInfo.LastAccessTime;
        destInfo.LastWriteTime = srcInfo.LastWriteTime;
    }

    //复制文件
    public static bool CopyFile(string sourcePath, string destPath, bool copyTime = false)
    {
        try
        {
            if (File.Exists(sourcePath))
            {
                // An existing destination is overwritten. Otherwise, its parent folder is created
                // first so File.Copy has somewhere to write.
                if (File.Exists(destPath))
                {
                    File.Copy(sourcePath, destPath, true);
                    if (copyTime)
                    {
                        CopyFileTime(sourcePath, destPath);
                    }
                }
                else
                {
                    CheckDirectory(destPath);
                    File.Copy(sourcePath, destPath);
                    if (copyTime)
                    {
                        CopyFileTime(sourcePath, destPath);
                    }
                }
            }
            return true;
        }
        catch (Exception e)
        {
            Utils.LogError(e.Message);
        }
        return false;
    }

    //复制文件夹
    public static void CopyDir(string srcPath, string aimPath)
    {
        try
        {
            // 检查目标目录是否以目录分割符结束，如果不是则添加之
            if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
            {
                aimPath += Path.DirectorySeparatorChar;
            }
            // 判断目标目录是否存在，如果不存在则新建之
            if (!Directory.Exists(aimPath))
            {
                Directory.CreateDirectory(aimPath);
            }
            // 得到源目录的文件列表，该列表包含源目录下的文件名和目录名
            string[] fileList = Directory.GetFileSystemEntries(srcPath);
            // 遍历文件列表
            foreach (string file in fileList)
            {
                // Subfolders recurse with their own try/catch, so a failure in one subfolder is
                // logged there and the loop here moves on to the next entry.
                if (Directory.Exists(file))
                {
                    CopyDir(file, aimPath + Path.GetFileName(file));
                }
                else
                {
                    File.Copy(file, aimPath + Path.GetFileName(file), true);
                }
            }
        }
        catch (Exception e)
        {
            // A failure at this level stops the loop, and entries copied before it stay in place.
            Utils.LogError(e.Message);
        }
    }
}
