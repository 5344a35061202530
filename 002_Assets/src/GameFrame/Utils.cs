/*
 * Static helpers shared across the game. Logging is routed by the archive setting, with an extra
 * log file on PC. Also here: rich-text coloring, a length check that counts CJK ideographs as two
 * units, and a UI raycast test for the pointer. Platform, archive type, design resolution, version
 * and a shared Random are public static fields that other code reads and sets.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.IO;
using System.Collections.Generic;
using LitJson;
using System.Security.Cryptography;

public class Utils : MonoBehaviour
{

    public enum ArchiveType{
        Debug,
        Release,
    }
    
    public static bool IsLocalServer = false;

    public static Platform Platform = Platform.ANDROID;

    public static ArchiveType Archive = ArchiveType.Debug;

	public static float DesignWidth = 1334;
	public static float DesignHeight = 750;
    public static string Version = "1.0";
    /// <summary>
    /// Seeded from the current tick count, cast to int.
    /// </summary>
    public static System.Random Rand = new System.Random(((int)System.DateTime.Now.Ticks));

	/// <summary>
	/// With an exception, the content becomes the exception message, the player's user id and the
	/// stack trace. Debug and Release log locally; other archive values upload through
	/// LogUploadRequest, but only when the network is reachable.
	/// </summary>
	public static void LogError(Exception exc,string content = ""){
	
		if(Archive == Utils.ArchiveType.Debug  || Archive == Utils.ArchiveType.Release){
            if (exc != null)
            {
				content = exc.Message + "(UID:"+PlayerModel.user_id+")\n" + exc.StackTrace;
            }
            RealLogError(content);
		}
		else{
			if(Application.internetReachability != NetworkReachability.NotReachable) {
				LogUploadRequest.LogUpload(exc,content);
			}
		}
	}
    
    /// <summary>
    /// Each argument is followed by a tab, including the last one. A null argument throws
    /// NullReferenceException on ToString.
    /// </summary>
    public static void LogError(params object[] msg){
        string str = string.Empty;
        foreach (var s in msg)
        {
            str += s.ToString();
            str += "\t";
        }
        
		if(Archive == Utils.ArchiveType.Debug || Archive == Utils.ArchiveType.Release){
            RealLogError(str);
		}
		else{
			if(Application.internetReachability != NetworkReachability.NotReachable) {
				LogUploadRequest.LogUpload(null,str);
			}
		}
	}

    private static bool initLogFile = false;

    /// <summary>
    /// On PC, the first call in a run overwrites Log.txt with a timestamp line and later calls
    /// append to it. Entries are appended with no newline between them.
    /// </summary>
    private static void RealLogError(string t){
        Debug.LogError(t);
        if(Platform.PC == Platform)
        {
            var path = PathInfo.DocumentPath +"Log.txt";
            if(initLogFile == false)
            {
                initLogFile = true;
                File.WriteAllText(path,System.DateTime.Now.ToString()+"\n");
            }
            File.AppendAllText(path,t);       
        }
    }

    /// <summary>
    /// 富文本着色
    /// </summary>
    public static string Color(string text, ColorType color)
    {
        // Only Green is wrapped in a color tag; any other color returns the text unchanged.
        switch (color)
        {
            case ColorType.Green:
                return "<color=#00ff00>" + text + "</color>";
        }
        return text;
    }

    public static void Log(object msg)
    {
        // Log, LogTime and the one-argument LogWarning print only in Debug, while the LogWarning
        // overload that takes a context always prints.
        if(ArchiveType.Debug == Archive)
        {
            UnityEngine.Debug.Log(msg);
        } 
    }

    public static void LogTime()
    {
        if(ArchiveType.Debug == Archive)
        {
            UnityEngine.Debug.Log(System.DateTime.Now.ToString("mm:ss.ffff"));
        }
        
    }

    public static void LogWarning(object message)
    {
        if(ArchiveType.Debug == Archive)
        {
            UnityEngine.Debug.LogWarning(message);
        }
    }

    public static void LogWarning(object message,UnityEngine.Object context)
    {
        UnityEngine.Debug.LogWarning(message,context);
    }


    /// <summary>
    /// Ideographs in U+4E00 to U+9FA5 count as two and all other chars as one. subToIndex ends as
    /// the number of leading chars that fit. For example, "ab中" with a limit of 3 returns false
    /// with subToIndex 2. Null or empty input returns true with 0.
    /// </summary>
    public static bool GetStringLimit(string str, int limitCount, out int subToIndex)
    {
        subToIndex = 0;
        if (string.IsNullOrEmpty(str))
        {
            return true;
        }
        var charArray = str.ToCharArray();
        int charount = 0;
        for (int i = 0, iMax = charArray.Length; i < iMax; i++)
        {
            if (charArray[i] >= 0x4e00 && charArray[i] <= 0x9FA5)
            {
                charount += 2;
            }
            else
            {
                charount += 1;
            }
            if (charount <= limitCount)
            {
                subToIndex += 1;

            }
            else
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsPointerOverUIObject(string ignorelayer)
    {
        if (UnityEngine.EventSystems.EventSystem.current == null)
        {
            return false;
        }

        // Builds a pointer event at the current mouse position and raycasts it against every UI
        // raycaster.
        PointerEventData eventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> list = new List<RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventData, list);
        if (list.Count > 0)
        {
            // With no ignore layer, any hit counts. Otherwise the result is true if any hit is on
            // another layer, and false when every hit is on the ignored layer.
            if (string.IsNullOrEmpty(ignorelayer))
            {
                return true;
            }
            for (int i = 0, iMax = list.Count; i < iMax; i++)
            {
                if (list[i].gameObject.layer == LayerMask.NameToLayer(ignorelayer))
                {
                    continue;
                }
                return true;
            }
        }
        return false;
    }

}
