/*
 * Renders one reply row in a board's reply list. SetModel picks the emote, text or withdrawn
 * layout from the reply's type and fills it from the model, with the row's delete button hidden.
 * RepliedListPage sizes its rows from the static sizes here and calls ShowDelBtn on the clicked
 * row. The button appears only when the model allows deletion, and confirming the alert sends a
 * delete request for the stored model.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 回复的留言
/// </summary>
public class RepliedBoardIcon : TableViewCell
{
    /// <summary>
    /// Row sizes that RepliedListPage.InitCellSize uses for emote, text and withdrawn replies; all
    /// are 740 wide.
    /// </summary>
    public static Vector2 EmoteCellSize = new Vector2(740, 220);
    public static Vector2 TextCellSize = new Vector2(740, 120);
    public static Vector2 DelCellSize = new Vector2(740, 50);

    public GameObject MessageGo;          //信息
    public UIImage HeadIcon;              //头像
    public VELDEBEXText UserName;                   //姓名
    public GameObject TextGo;             //文本回复
    public VELDEBEXText TextMessage;                //文本内容
    public VELDEBEXText TextMessageTime;            //文本信息的时间
    public GameObject TextDelGo;          //删除按钮
    public GameObject EmoteGo;            //表情回复
    public EmoteIcon EmoIcon;            //回复的表情
    public VELDEBEXText EmoteMessageTime;           //表情回复的时间
    public GameObject EmoteDelGo;         //删除按钮
    public GameObject DelMessageGo;       //撤销回复
    public VELDEBEXText DelMessage;                 //撤销回复的信息

    private ChatBoardModel _model;              //信息

    public void SetModel(ChatBoardModel model)
    {
        _model = model;


        // Each case turns on its own layout. A type outside the three cases leaves the row as it
        // was.
        switch (_model.type)
        {
            case MessageBoardType.Emoji:
                UnityEngineExtensions.SetActiveEx(DelMessageGo, false);
                UnityEngineExtensions.SetActiveEx(MessageGo, true);
                UnityEngineExtensions.SetActiveEx(TextGo, false);
                UnityEngineExtensions.SetActiveEx(EmoteGo, true);
                SetEmoteMessage();
                break;
            case MessageBoardType.String:
                UnityEngineExtensions.SetActiveEx(DelMessageGo, false);
                UnityEngineExtensions.SetActiveEx(MessageGo, true);
                UnityEngineExtensions.SetActiveEx(EmoteGo, false);
                UnityEngineExtensions.SetActiveEx(TextGo, true);
                SetTextMessage();
                break;
            case MessageBoardType.Cancel:
                UnityEngineExtensions.SetActiveEx(MessageGo, false);
                UnityEngineExtensions.SetActiveEx(DelMessageGo, true);
                SetDelMessage();
                break;
        }
    }

    /// <summary>
    /// 文本类型信息
    /// </summary>
    public void SetTextMessage()
    {
        HeadIcon.spriteInfo = _model.fromUser.GetIcon();
        HeadIcon.SetNativeSize();
        UserName.text = _model.fromUser.name;
        TextMessage.text = _model.message;
        TextMessageTime.text = GameTimeTool.GetLoginTime(_model.reply_time);

        // The delete button starts hidden whenever a row is filled; ShowDelBtn reveals it.
        UnityEngineExtensions.SetActiveEx(TextDelGo, false);
    }

    public void SetEmoteMessage()
    {
        HeadIcon.spriteInfo = _model.fromUser.GetIcon();
        HeadIcon.SetNativeSize();
        UserName.text = _model.fromUser.name;
        EmoIcon.SetConfig(_model.emoteConfig);
        EmoteMessageTime.text = GameTimeTool.GetLoginTime(_model.reply_time);

        UnityEngineExtensions.SetActiveEx(EmoteDelGo, false);
    }

    public void SetDelMessage()
    {
        // Withdrawn replies show only the model's message text, with no user or time.
        DelMessage.text = _model.message;
    }

    public void OnClickDel()
    {
        // The delete request goes out only after the OK button of the confirmation alert is
        // pressed.
        AlertHelper.Open(AlertBtnType.OkAndCancel, new string[] { string.Empty, TextConfig.Tr(102) },
            () =>
         {
             ChatRoomRequest.DelMessage(_model);
         });
    }

    public override void OnCellClick()
    {
        base.OnCellClick();
    }

    public void OnClickUser()
    {
    }

    /// <summary>
    /// Background taps go through the same OnCellClick as the cell itself.
    /// </summary>
    public void OnClickBG()
    {
        OnCellClick();
    }

    public void ShowDelBtn(bool isShowing)
    {
        // The button is touched only when its active state differs from the request. Showing also
        // needs CanDel, so a reply that can't be deleted stays hidden. Withdrawn replies have no
        // button.
        switch (_model.type)
        {
            case MessageBoardType.Emoji:
                if(EmoteDelGo.activeSelf != isShowing)
                {
                    UnityEngineExtensions.SetActiveEx(EmoteDelGo, isShowing && _model.CanDel());
                }
                break;
            case MessageBoardType.String:
                if(TextDelGo.activeSelf != isShowing)
                {
                    UnityEngineExtensions.SetActiveEx(TextDelGo, isShowing && _model.CanDel());
                }
                break;
            case MessageBoardType.Cancel:
                break;
        }
    }
}
