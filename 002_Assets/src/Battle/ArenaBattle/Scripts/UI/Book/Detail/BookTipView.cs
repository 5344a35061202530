/*
 * Positions a tip panel beside a book entry and fills its text from BookModel, choosing the
 * placement from the entry's vertical half and the selected book type.
 */
using UnityEngine;
using System.Collections;
using System;

public class BookTipView : MonoBehaviour {
    public UIText VELDEBEXTipText;
    public RectTransform TransPar;
    private Vector2 RoleVector2 = new Vector2(-132, -31);
    public void SetBookTip(RectTransform tipTrans, int index = 0, float fixedX = 1334) {
        SetPosition(tipTrans, index, fixedX);
        VELDEBEXTipText.text = BookModel.GetTipContent();
    }
    private void SetPosition(RectTransform tipTrans, int index = 0, float fixedX = 1334) {
        // Activated first because Unity will not start the coroutine below on an inactive object.
        if (!this.isActiveAndEnabled){
            this.gameObject.SetActiveEx(true);
        }
        Vector2 pos = transform.GetComponent<RectTransform>()
            .InverseTransformPoint(tipTrans.position);
        // For an entry in the upper half, the tip is lowered by half their combined heights; an
        // entry of 100 and a panel of 200 lower it by 150.
        if (pos.y > 0) {
            pos.y -= (tipTrans.sizeDelta.y + TransPar.sizeDelta.y) * 0.5f;
        } else if (BookModel.SelectedBookType == BookType.Role) {
            pos = RoleVector2;
        } else if (BookModel.SelectedBookType == BookType.Story){
            pos = RoleVector2;
        } else if (BookModel.SelectedBookType == BookType.Memory) {
            pos.y -= tipTrans.sizeDelta.y * 0.5f;
            pos.y += TransPar.sizeDelta.y * 0.5f;
        } else {
            int mod = index % 4;
            pos.y -= tipTrans.sizeDelta.y * 0.5f;
            pos.y += TransPar.sizeDelta.y * 0.4f;
            // This is the column in a row of four: the first gets x 10, the last gets x -10, and
            // the others get 0; x is replaced, not offset.
            pos.x = mod == 0 ? 10 : mod == 3 ? -10 : 0;
        }
        TransPar.anchoredPosition = pos;
        StartCoroutine(SetSibling(tipTrans));
    }
    private IEnumerator SetSibling(Transform trans) {
        yield return null;
        trans.SetAsLastSibling();
    }
}
