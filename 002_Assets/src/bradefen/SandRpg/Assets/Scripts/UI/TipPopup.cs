/*
 * Creates a short-lived tip popup. LoadTipPopup loads the prefab from Resources and its parent
 * from ViewController.Navigation on first use, then instantiates the popup as the topmost child
 * and sets its text and height. Update counts duration down and destroys the popup once it drops
 * below zero.
 */
using UnityEngine;

public class TipPopUp : MonoBehaviour
{
    public UIText tip;

    public const string PrefabPath = "BYXUIItems/ShowTips";
    static GameObject Prefab;
    static Transform ItemPar;

    public float duration = 5f;
    private RectTransform _rect;

    #region RowCount
    private int RowCount = 20;
    #endregion

    //tip显示其的创建
    public static TipPopUp LoadTipPopup(string content)
    {
        var pos = Vector3.zero;
        // Mobile players read the first touch, other platforms the mouse.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            pos = Input.GetTouch(0).position;
        }
        else
        {
            pos = Input.mousePosition;
        }

        return LoadTipPopup(content, pos);
    }

    private static TipPopUp LoadTipPopup(string content, Vector3 pos)
    {
        if (Prefab == null)
            init();

        var go = Instantiate(Prefab, ItemPar);
        var popTrans = go.transform;
        pos = Input.mousePosition;
        popTrans.position = pos;
        popTrans.SetAsLastSibling();
        var script = go.GetComponent<TipPopUp>();
        script.SetContent(content);

        return script;
    }

    static void init()
    {
        Prefab = Resources.Load<GameObject>(PrefabPath);
        ItemPar = ViewController.Navigation.transform;
    }

    void Update()
    {
        duration -= Time.deltaTime;

        if (duration < 0)
        {
            Destroy(this.gameObject);
        }
    }

    public void SetContent(string content)
    {
        tip.text = content;
        float length = content.Length;
        // The height grows by 30 for each row of RowCount characters, so 45 characters give 3 rows
        // and a height of 90. Exactly 40 characters also give 3 rows, because one row is always
        // added.
        float s = length / RowCount;
        int rowNum = (int)s + 1;

        _rect = GetComponent<RectTransform>();
        Vector2 v = _rect.sizeDelta;
        v.y = rowNum * 30;
        _rect.sizeDelta = v;
    }
}
