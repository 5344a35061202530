/*
 * Emote picker: a row of group icons shows one page of the group list from EmoteGroupModel's start
 * index, page buttons slide the row, and the grid and group pages sit below. Paging changes
 * pageIndex, redraws the row, then offsets it and tweens it back, and isMove blocks further paging
 * until the tween completes. Dropping a dragged group on another eligible group swaps the two.
 * Send posts the selected emote as a new message, a comment reply or a message reply, then closes
 * the view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 表情选择：上面一页6个表情组，可拖动调整顺序，下面是选中组的表情
/// </summary>
public class EmoteView : ViewController
{
    public EmoteGroupIcon[] GroupIcons;
    public Transform GroupRoot;
    public GameObject PreviousBtn;
    public GameObject NextBtn;
    public EmoteGridPage GridPage;
    public EmoteGroupPage GroupPage;
    public EmoteIcon ChooseIcon;

    [HideInInspector]
    public bool isMove;

    private const float MoveDis = 120f;
    private const float MoveDuration = 0.2f;

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public override void RefreshUI()
    {
        base.RefreshUI();
        // With no emote selected, the model data is reset before anything is drawn.
        if (EmoteGroupModel.SelectEmote == null)
        {
            EmoteGroupModel.ResetData();
        }
        RefreshGroups();
        GroupPage.RefreshUI();
        GridPage.RefreshUI();
    }

    private void RefreshGroups()
    {
        var list = EmoteGroupModel.GetGroupList();
        int start = EmoteGroupModel.GetStartIndex();
        for (int i = 0; i < GroupIcons.Length; i++)
        {
            // Icon i shows group start + i; icons past the end of the list are hidden, so a short
            // last page shows fewer icons.
            int index = start + i;
            // Each icon is given this view before it is used.
            GroupIcons[i].view = this;
            GroupIcons[i].gameObject.SetActiveEx(index < list.Count);
            if (index < list.Count)
            {
                GroupIcons[i].SetConfig(list[index]);
            }
        }
        PreviousBtn.SetActiveEx(EmoteGroupModel.HavePreviousPage());
        NextBtn.SetActiveEx(EmoteGroupModel.HaveNextPage());
    }

    /// <summary>
    /// 切换了表情组
    /// </summary>
    public void OnTabChenge()
    {
        GridPage.RefreshUI();
    }

    private void ChooseGroup()
    {
        OnTabChenge();
    }

    private void ShowChooseEmote()
    {
        ChooseIcon.gameObject.SetActiveEx(true);
        ChooseIcon.SetConfig(EmoteGroupModel.SelectEmote);
    }

    public void OnPreviousPage()
    {
        if (isMove || !EmoteGroupModel.HavePreviousPage()) return;
        EmoteGroupModel.pageIndex--;
        // Example: with the row at x = 0, the previous page starts the row at -120 and slides it
        // back to 0 over 0.2 s; the next page starts it at +120.
        MovePage(-MoveDis);
    }

    public void OnNextPage()
    {
        if (isMove || !EmoteGroupModel.HaveNextPage()) return;
        EmoteGroupModel.pageIndex++;
        MovePage(MoveDis);
    }

    private void MovePage(float from)
    {
        // isMove is set before redrawing so clicks during the slide are ignored, and only the
        // tween's completion callback clears it.
        isMove = true;
        RefreshGroups();
        Vector3 pos = GroupRoot.localPosition;
        GroupRoot.localPosition = pos + Vector3.right * from;
        GroupRoot.DOLocalMove(pos, MoveDuration).OnComplete(() =>
        {
            isMove = false;
        });
    }

    /// <summary>
    /// 拖动表情组放到另一个组上，交换位置
    /// </summary>
    public void DropDown(PointerEventData eventData, EmoteGroupIcon icon)
    {
        foreach (EmoteGroupIcon target in GroupIcons)
        {
            // Skips the dragged icon itself and any hidden icon.
            if (target == icon || !target.gameObject.activeSelf) continue;
            // Recommended groups and groups with no itemConfig are never swap targets.
            if (target._model.isRecommended || target._model.itemConfig == null) continue;
            // A target is hit when the pointer's screen position falls inside its dropDownArea,
            // tested with the press camera; the first hit wins and the loop stops.
            if (RectTransformUtility.RectangleContainsScreenPoint(target.dropDownArea, eventData.position, eventData.pressEventCamera))
            {
                EmoteGroupModel.ChangeGroupPos(icon._model, target._model);
                RefreshGroups();
                break;
            }
        }
    }

    /// <summary>
    /// 作为单独界面打开时（留言板），把选中的表情发到留言板
    /// </summary>
    public void OnClickSend()
    {
        EmoteConfig emote = EmoteGroupModel.SelectEmote;
        if (emote == null) return;
        MessageBoardModel board = MessageBoardModel.LeaveMessage;
        MessageModel selected = board.SelectedMessage;
        // The emote is sent as its id string, tagged as Emoji.
        string id = emote.id.ToString();
        // With no selected message, a new emoji message is posted to the board. With a selected
        // comment, the reply goes to that comment's message id; otherwise it goes to the selected
        // message.
        if (selected == null)
        {
            MessageBoardRequest.LeaveMessage(board, id, MessageModel.MessageType.Emoji);
        }
        else if (selected.selectComment != null)
        {
            MessageBoardRequest.ReplyComment(selected, selected.selectComment.message_id, id, MessageModel.MessageType.Emoji);
        }
        else
        {
            MessageBoardRequest.ReplyMessage(selected, id, MessageModel.MessageType.Emoji);
        }
        OnCloseClick();
    }
}
