using System;
using UnityEngine;

/// <summary>
/// Transition scene shown between scenes. On wake it registers itself as Empty and opens the
/// loading view. It forces garbage collection after 0.5 s and loads NextScene additively after 1 s.
/// Clear unloads it afterwards.
/// </summary>
public class EmptyScene : MonoBehaviour
{
    public SceneLoadingView View;
    public static EmptyScene Empty = null;
    public static string NextScene = null;
    public static bool AsyncSwitch = false;

    private void Awake()
    {
        Empty = this;
        View.Open();
        Invoke("ClearMemory", 0.5f);
        Invoke("SwitchNext", 1f);
    }

    public void ClearMemory()
    {
        GC.Collect();
    }

    public static void Clear()
    {
        if (Empty != null)
        {
            // Clearing Empty makes repeated Clear calls do nothing until another EmptyScene wakes.
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("EmptyScene");
            Empty = null;
        }
    }

    private void SwitchNext()
    {
        if (AsyncSwitch)
        {
            // The flag is reset, so each request to switch asynchronously applies to one switch
            // only.
            AsyncSwitch = false;
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(NextScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(NextScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }
    }
}
