/*
 * A queue of short tip messages shown as stacked floating texts, with at most three on screen at
 * once. Add calls put strings into the static waiting queue and skip any string that is already
 * waiting. Only CheckView creates, shows or hides the view. CheckView loads the view under the
 * navigation root when needed and pulls queued messages until three are displayed. When a tip
 * finishes fading, TextChangeAlphaOver removes and destroys it, then calls CheckView again to pull
 * the next waiting message.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextChangedView : ViewController
{
    public GameObject TipPrefab;
    private Transform TipPar;

    private static GameObject instance;
    private static TextChangedView view;

    /// <summary>
    /// Duplicates are checked only against waiting messages, so a text already on screen can be
    /// queued again.
    /// </summary>
    private static Queue<string> Changeds = new Queue<string>();//等待的列表
    private static List<ChangeTextAlpha> Lists = new List<ChangeTextAlpha>();//显示中的列表

    /// <summary>
    /// Adds the changed. 添加一个tips消息
    /// </summary>
    /// <param name="str">Tip text.</param>
    public static void AddChanged(string str)
    {
        if (!Changeds.Contains(str))
        {
            Changeds.Enqueue(str);
        }
    }

    /// <summary>
    /// Adds the changed. 添加一个tips消息 并检查
    /// </summary>
    /// <param name="str">Tip text.</param>
    public static void AddChangedAndShow(string str)
    {
        if (!Changeds.Contains(str))
        {
            Changeds.Enqueue(str);
            CheckView();
        }
    }

    /// <summary>
    /// Adds the changeds.
    /// </summary>
    /// <param name="list">Tip texts.</param>
    public static void AddChangeds(List<string> list)
    {
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            string str = list[i];
            if (!Changeds.Contains(str))
            {
                Changeds.Enqueue(str);
            }
        }
    }

    /// <summary>
    /// Adds the changeds.
    /// </summary>
    /// <param name="list">Tip texts.</param>
    public static void AddChangedsAndShow(List<string> list)
    {
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            string str = list[i];
            if (!Changeds.Contains(str))
            {
                Changeds.Enqueue(str);
            }
        }
        CheckView();
    }

    /// <summary>
    /// Checks the view.
    /// </summary>
    public static void CheckView()
    {
        // 如果队列中没有数据 就关闭文字队列界面
        if (Changeds.Count < 1 && Lists.Count < 1)
        {
            if (instance != null)
            {
                instance.SetActiveEx(false);
            }
            return;
        }

        // 如果队列界面为空 则加载
        if (view == null)
        {
            if (Navigation == null)
            {
                return;
            }

            string path = ViewPath.GetViewPath(typeof(TextChangedView).ToString());
            instance = (GameObject)Loader.GetViewPrefab(path, Navigation.transform);
            instance.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            view = instance.GetComponent<TextChangedView>();
        }

        // 激活队列界面
        if (Changeds.Count > 0)
        {
            if (!instance.activeSelf)
            {
                instance.SetActiveEx(true);
            }

            int num = Lists.Count;
            if (num >= 3)
            {
                return;
            }

            // Calls Next once per free slot. With one tip showing, it tries two more, and Next
            // stops early once the queue runs out.
            for (int i = num; i < 3; i++)
            {
                view.Next();
            }
        }
    }

    /// <summary>
    /// Removes the text.
    /// </summary>
    /// <param name="text">Text.</param>
    public static void RemoveText(ChangeTextAlpha text)
    {
        Lists.Remove(text);
    }

    /// <summary>
    /// Texts the change alpha over.
    /// 队列消失了之后调用 在这里移除队列
    /// </summary>
    /// <param name="text">Text.</param>
    public static void TextChangeAlphaOver(ChangeTextAlpha text)
    {
        RemoveText(text);
        GameObject.Destroy(text.gameObject);

        CheckView();
    }

    #region implemented abstract members of ViewController

    protected override void Awake()
    {
        base.Awake();

        TipPar = this.transform;
    }

    /// <summary>
    /// Pushes every visible tip up by 60 units and spawns the new one at the origin, so the newest
    /// message sits at the bottom.
    /// </summary>
    public void Next()
    {
        if (Lists.Count >= 3 || Changeds.Count < 1)
        {
            return; 
        }

        foreach (ChangeTextAlpha item in Lists)
        {
            item.transform.Translate(Vector3.up * 60f);
        }

        GameObject go = Instantiate(TipPrefab, TipPar);
        go.SetActiveEx(true);
        go.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        ChangeTextAlpha cta = go.GetComponent<ChangeTextAlpha>();
        cta.SetText(Changeds.Dequeue());

        Lists.Add(cta);
    }
    #endregion
}
