/*
 * Static Open and Close manage one shared loading overlay, created lazily from a prefab under
 * Navigation's transform and then only toggled. Each time it is enabled, the visible Root stays
 * hidden for elapsedTime seconds before Show, so short loads never show it.
 */
using UnityEngine;

public class LoadingView : MonoBehaviour
{
    public GameObject Effect;

    public GameObject Root;

    public static GameObject LoadingEffect;

    public float elapsedTime = 0.2f;
    private static bool isOpen = false;
    public static void Open()
    {
        isOpen = true;
        InitLoading();
    }

    private static bool InitLoading()
    {
        if (LoadingEffect == null)
        {
            // If Navigation is not ready yet, Open sets the flag but nothing appears.
            if (ViewController.Navigation == null || ViewController.Navigation.transform == null)
                return false;
            LoadingEffect = Loader.GetViewPrefab("Prefabs/Common/LoadingView", ViewController.Navigation.transform);
        }
        LoadingEffect.SetActiveEx(true);
        return true;
    }

    public static void Close()
    {
        isOpen = false;
        if (LoadingEffect != null)
        {
            // Cancels the delayed Show so Root cannot pop up after closing.
            LoadingEffect.GetComponent<LoadingView>().Hide();
            LoadingEffect.SetActiveEx(false);
        }
    }

    private void OnEnable()
    {
        Root.SetActiveEx(false);
        Invoke("Show", elapsedTime);
    }

    public void Show()
    {
        Root.SetActiveEx(true);
    }

    public void Hide()
    {
        CancelInvoke();
    }

    private void FixedUpdate()
    {
        // Effect spins 2 degrees each fixed step.
        Effect.transform.localEulerAngles += new UnityEngine.Vector3(0, 0, 2f);
    }
}
