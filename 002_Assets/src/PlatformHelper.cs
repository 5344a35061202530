using UnityEngine;
using DrariRo;

public class PlatformHelper {
    public static CompilePlatform compilePlatform {
        get { 
            #if UNITY_EDITOR
            return CompilePlatform.Editor;
            #elif UNITY_ANDROID
            return CompilePlatform.Android;
            #elif UNITY_IOS
            return CompilePlatform.IOS;
            #elif UNITY_STANDALONE_WIN
            return CompilePlatform.Windows;
            #elif UNITY_UWP
			return CompilePlatform.UWP;
            #else
            return CompilePlatform.Unknown;
            #endif
        }
    }
}
