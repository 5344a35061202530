/*
 * A single full-screen speed-line overlay, created on first use under the navigation root and
 * reused after that. Open slides its Root in from x = -2000 to x = 0 over 0.3 s and calls the
 * supplied callback when the move ends. Close waits 0.1 s, snaps Root back to the open position,
 * slides it out to x = 2000 and then deactivates the view. Each move first stops any running
 * actions on Root so two slides never run at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AVG;
public class SpeedLineView : MonoBehaviour
{
    public GameObject Root;
    private static SpeedLineView _view = null;

    // 打开视图
    public static void Open(ActCallBack cb)
    {
        if (_view == null)
        {
            _view = ((GameObject)Loader.GetViewPrefab("Prefabs/Common/SpeedLineView", ViewController.Navigation.transform)).GetComponent<SpeedLineView>();
        }
        _view.transform.SetAsLastSibling();//放在父节点的最下面
        _view.SetActiveEx(true);
        // Places Root off-screen on the left; z stays -499 throughout the move.
        _view.Root.transform.localPosition = new Vector3(-2000, 0, -499);
        AVG.Action.StopAllActions(_view.Root);
        var move = new ActMoveTo();
        move.end = new Vector3(0, 0, -499);
        move.time = 0.3;
        move.onEnd = cb;
        move.run(_view.Root);

        Utils.Log("SpeedLineView Open");
    }

    /// <summary>
    /// Creates or shows the overlay already in its fully open position, with no slide.
    /// </summary>
    public static void ResetOpenEnd()
    {
        if (_view == null)
        {
            _view = ((GameObject)Loader.GetViewPrefab("Prefabs/Common/SpeedLineView", ViewController.Navigation.transform)).GetComponent<SpeedLineView>();
        }
        _view.transform.SetAsLastSibling();//放在父节点的最下面
        _view.SetActiveEx(true);
        _view.Root.transform.localPosition = new Vector3(0, 0, -499);
    }

    // 关闭视图
    public static void Close()
    {
        Utils.Log("SpeedLineView Close");
        if (_view != null && _view.gameObject.activeSelf)
        {
            _view.StartCoroutine(onClose());
        }
    }

    /// <summary>
    /// Snaps to the open position first, so the slide-out always starts from x = 0 even if the
    /// slide-in was cut short.
    /// </summary>
    private static IEnumerator onClose()
    {
        yield return new WaitForSeconds(0.1f);
        ResetOpenEnd();
        Utils.Log("SpeedLineView onClose");
        AVG.Action.StopAllActions(_view.Root);
        var v = new ActMoveTo();
        v.end = new Vector3(2000, 0, -499);
        v.time = 0.3;
        v.onEnd = () =>
        {
            if (_view != null)
                _view.SetActiveEx(false);
        };
        v.run(_view.Root);
    }
}
