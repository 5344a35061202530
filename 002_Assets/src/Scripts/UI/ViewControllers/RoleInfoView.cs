/*
 * Shows one role in detail and lets the player step through a list of roles. SetModelID stores the
 * role, the optional list and the two evolution labels. RefreshUI then calls SetModel, which fills
 * the stats, splits the skills into battle and production/quest lists, and draws whichever of the
 * skill or memory page is active. Buttons open follow-up views with _model, while the
 * previous/next buttons replace _model from _list and redraw. Skill tooltips open on pointer down
 * and close on pointer up through _skillTioView.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;


public class RoleInfoView : ViewController
{
    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.NeedCommonView;
        }
    }
    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.TopLeft;
        }
    }
    public override string ViewNameStr
    {
        get
        {
            return TextConfig.Tr(10200020);
        }
    }

    public UIText RoleName;
    public UIImage EvoIcon;
    public UIText EvoText;
    public GameObject[] BreakGos;
    public VELDEBEXInputField NickName;
    public UIText LevelText;
    public UIImage Progress;
    public UIImage Element;
    public UIText ElementText;
    public UIText HpCount;
    public UIText AtkCount;
    public UIText SpdCount;
    public UIText QstCount;
    public UIText PrdCount;
    public VELDEBEXButton SkillPageBtn;
    public GameObject SkillPageGo;
    public SkillIcon[] SkillIcons;
    public VELDEBEXButton FavoPageBtn;
    public GameObject FavoPageGo;
    public GameObject OtherBtnParGo;
    public VELDEBEXButton LastRoleBtn;
    public VELDEBEXButton NextRoleBtn;
    public UIImage Icon;
    public UIImage Rarity;
    public UIImage LoveIcon;
    public UIText LoveText;
    public UIImage MoodIcon;
    public UIText MoodText;
    public VELDEBEXButton HelperBtn;
    public GameObject HelperTagGo;
    public SpriteInfo[] EvoSprites;



    /// <summary>
    /// Tooltip opened by OnCellPointerDown, then closed and cleared by OnCellPointerUp.
    /// </summary>
    private SkillTipView _skillTioView;
    private enum ShowPageType
    {
        SkillPage, FavoPage
    }
    /// <summary>
    /// Starts as SkillPage, the enum's zero value, so the first ShowSkillPage call returns at once.
    /// </summary>
    private ShowPageType showPageType;
    private RoleModel _model;
    private List<RoleModel> _list;
    private string[] m_EvoStrs;
    /// <summary>
    /// Placeholders are the first size, the first character, the second size and the rest of the
    /// name; see GetFirstNameToLarge.
    /// </summary>
    private const string NameFormat = "<size={0}>{1}</size><size={2}>{3}</size>";
    private List<ISkillConfig> _batSkills = new List<ISkillConfig>();
    private List<ISkillConfig> _prdSkills = new List<ISkillConfig>();
    /// <summary>
    /// Horizontal position handed to SkillTipView.SetSkillTip with every tooltip.
    /// </summary>
    private readonly int StartPosX = -203;

    public MemoryIcon[] MemoryIcons;


    /// <summary>
    /// Must run before RefreshUI, since SetModel reads _model and m_EvoStrs. A null list hides the
    /// previous/next buttons.
    /// </summary>
    public void SetModelID(RoleModel model, List<RoleModel> list = null)
    {
        _model = model;
        _list = list;

        m_EvoStrs = new string[] { TextConfig.Tr(11501013), TextConfig.Tr(11501014) };
    }

    private void SetModel()
    {
        RoleName.text = GetFirstNameToLarge(_model.Config.role_name, 52, 42);
        // star indexes the two-entry label array, so it must be 0 or 1 here.
        EvoText.text = m_EvoStrs[_model.star];

        for (var i = 0; i < BreakGos.Length; i++)
        {
            BreakGos[i].SetActiveEx(i < _model.broke);
        }

        NickName.text = _model.GetNickName();
        LevelText.text = _model.level + "/" + _model.max_level;
        // Float division gives the bar fill; for example, exp 30 of 120 fills 0.25.
        Progress.fillAmount = (float)_model.exp / _model.exp_max;
        Element.spriteInfo = _model.Config.GetElementIcon();
        ElementText.text = _model.Config.GetElementText();
        HpCount.text = _model.hp.ToString();
        AtkCount.text = _model.attack.ToString();
        SpdCount.text = _model.speed.ToString();
        QstCount.text = _model.questAbility.ToString();
        PrdCount.text = _model.productionAbility.ToString();

        // The stepping buttons appear only when there are at least two roles to step through.
        OtherBtnParGo.SetActiveEx(_list != null && _list.Count > 1);
        Rarity.enabled = false;
        // Integer math buckets love into icon indices 0 to 5 while love stays within max_love.
        // Love 60 of 100 gives 60*5/100 = 3, and only a full bar reaches 5.
        var loveIndex = _model.love * 5 / _model.max_love;
        LoveIcon.spriteInfo = GameImageTool.GetLoveIcon(loveIndex);
        LoveText.text = (_model.love).ToString();
        MoodText.text = _model.mood.ToString();
        // Mood is bucketed the same way against a fixed 100: mood 70 gives 210/100 = 2, and mood
        // 100 gives 3.
        MoodIcon.spriteInfo = GameImageTool.GetMoodIcon(_model.mood * 3 / 100);

        CharacterPostion.SetImagePos(Icon, _model, CharactorPosType.Detail);
        // Both lists are cleared first so that switching roles does not carry over the previous
        // role's skills. Product and quest skills go to the production list; every other type goes
        // to the battle list.
        _prdSkills.Clear();
        _batSkills.Clear();
        for (int i = 0; i < _model.skills.Count; i++)
        {
            var skill = _model.skills[i];
            if (skill.ConfigType == SkillConfigType.ProductSkill || skill.ConfigType == SkillConfigType.QuestSkill)
            {
                _prdSkills.Add(skill);
            }
            else
            {
                _batSkills.Add(skill);
            }
        }

        switch (showPageType)
        {
            case ShowPageType.SkillPage:
                SetSkillPage();
                break;
            case ShowPageType.FavoPage:
                SetFavoPage();
                break;
            default:
                break;
        }
        HelperTagGo.SetActiveEx(PlayerModel.helper_id == _model.id);
    }

    private void SetSkillPage()
    {
        // Slots 0 to 2 hold battle skills and slots 3 onward hold production skills. Unused slots
        // are hidden, and skills beyond the slot count are not shown; for example, two battle
        // skills leave slot 2 hidden.
        int cnt = _batSkills.Count;
        for (int i = 0; i < 3; i++)
        {
            if (cnt > i)
            {
                SkillIcons[i].gameObject.SetActiveEx(true);
                SkillIcons[i].SetConfig(_batSkills[i], _model);
            }
            else
            {
                SkillIcons[i].gameObject.SetActiveEx(false);
            }
        }

        int cntPrd = _prdSkills.Count;
        for (int i = 3; i < SkillIcons.Length; i++)
        {
            if (cntPrd > i - 3)
            {
                SkillIcons[i].gameObject.SetActiveEx(true);
                SkillIcons[i].SetConfig(_prdSkills[i - 3], _model);
            }
            else
            {
                SkillIcons[i].gameObject.SetActiveEx(false);
            }
        }
    }

    private void SetFavoPage()
    {
        // Always fills three memory slots, so memorys and MemoryIcons each need at least three
        // entries.
        for (int i = 0; i < 3; i++)
        {
            MemoryIcons[i].SetRoleMemory(_model.memorys[i], _model.IsMemoryOpend(i));
        }
    }


    private string GetFirstNameToLarge(string str, int firstSize = 52, int secondSize = 42)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        // The name is a localization key. The localized text is split after its first character,
        // so Alice is drawn as A at size 52 followed by lice at size 42.
        var father_string = LocalizationMgr.I.GetLanguageSingle(str);
        int firstLength = 1;
        int length = father_string.Length;
        string firstname = father_string.Substring(0, firstLength);
        string summame = father_string.Substring(firstLength, length - firstLength);
        return string.Format(NameFormat, firstSize, firstname, secondSize, summame);
    }

    public void OnWaiGuanClick()
    {
        Navigation.OpenViewAsync<SkinListView>(true,
            (ret) =>
            {
                var view = ret as SkinListView;
                view.SetRoleModel(_model);
            });
    }

    public void OnJuQingClick()
    {
        // Only sends the request; StoryView is opened from __Story_StoryList with the current
        // role.
        StoryRequest.GetRoleStoryList(_model.id);
    }

    public void OnQiangHuaClick()
    {
        if (!_model.CanStrength)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200017, _model.Config.role_name));
            return;
        }
        Navigation.OpenViewAsync<RoleStrengthenView>(false,
            (ret) =>
            {
                var view = ret as RoleStrengthenView;
                view.SetModel(_model);
            });
    }

    public void OnJinHuaClick()
    {
        // Evolution stops once star reaches the count from RoleEupConfig.GetEupTimes for this
        // role's config. With a limit of 1, for example, a role at star 1 gets the message instead
        // of the view.
        if (_model.star >= RoleEupConfig.GetEupTimes(_model.config_id))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200018, _model.Config.role_name));
            return;
        }
        Navigation.OpenViewAsync<RoleEvolutionView>(true,
            (ret) =>
            {
                var view = ret as RoleEvolutionView;
                view.SetModel(_model);
            });
    }

    public void OnSongLiClick()
    {
        Navigation.OpenViewAsync<RoleFeedView>(true,
            (ret) =>
            {
                var view = ret as RoleFeedView;
                view.SetModel(_model);
            });
    }

    public void OnWeiShiClick()
    {
    }

    public override void OnCloseClick()
    {
        base.OnCloseClick();
    }

    public void OnNickNameChange(string nickName)
    {
    }

    public void OnEditNickName(string nickName)
    {
        // The field is reset from the model straight after the request, and __Role_SetNickname
        // sets it again when the change is reported.
        RoleRequest.SetRoleNickName(nickName, _model);
        NickName.text = _model.GetNickName();
    }

    private void OnClickSkillIcon(object o)
    {
    }

    private void OnCellPointerDown(object o)
    {
        SkillIcon icon = o as SkillIcon;
        Navigation.OpenViewSync<SkillTipView>(false,
            (ret) =>
            {
                _skillTioView = ret as SkillTipView;
                // Slot indices follow the SetSkillPage layout: 0 to 2 map to battle skills and 3
                // upward to production skills, so slot 4 shows _prdSkills[1].
                if (icon.Index > 2)
                {
                    _skillTioView.SetSkillTip(_prdSkills[icon.Index - 3], icon.GetComponent<RectTransform>(), StartPosX, _model);
                }
                else
                {
                    _skillTioView.SetSkillTip(_batSkills[icon.Index], icon.GetComponent<RectTransform>(), StartPosX, _model);
                }
            });
    }

    private Vector2 GetRectTransPos(RectTransform trans)
    {
        return Vector2.zero;
    }

    private void OnCellPointerUp(object o)
    {
        // Clearing the field makes a second pointer up do nothing.
        if (_skillTioView != null)
        {
            _skillTioView.OnCloseClick();
            _skillTioView = null;
        }
    }

    public void ShowSkillPage()
    {
        // Returning early when the page is already shown avoids a redraw. The button tint marks
        // the active tab white and the other gray.
        if (showPageType == ShowPageType.SkillPage)
        {
            return;
        }
        SkillPageBtn.GetComponent<UIImage>().color = Color.white;
        FavoPageGo.SetActiveEx(false);
        SkillPageGo.SetActiveEx(true);
        FavoPageBtn.GetComponent<UIImage>().color = Color.gray;
        showPageType = ShowPageType.SkillPage;
        SetSkillPage();
    }

    public void ShowFavoPage()
    {
        if (showPageType == ShowPageType.FavoPage)
        {
            return;
        }
        FavoPageBtn.GetComponent<UIImage>().color = Color.white;
        SkillPageGo.SetActiveEx(false);
        SkillPageBtn.GetComponent<UIImage>().color = Color.gray;
        FavoPageGo.SetActiveEx(true);

        showPageType = ShowPageType.FavoPage;
        SetFavoPage();
        // Opening the memory page also runs BubbleAVGView's check for a guide config entry.
        BubbleAVGView.CheckAndOpen(ConfigModel<GuideConfig>.Get(300100));
    }

    public void ShowNextRole()
    {
        // Wraps at the end: with three roles, index 2 moves to 0. A model missing from the list
        // gives IndexOf -1, so next lands on entry 0.
        int index = _list.IndexOf(_model);
        if (index < _list.Count - 1)
        {
            index++;
        }
        else
        {
            index = 0;
        }
        _model = _list[index];
        SetModel();
    }

    public void ShowLastRole()
    {
        // Wraps at the start to the last entry; a model missing from the list (IndexOf -1) also
        // lands on the last entry.
        var index = _list.IndexOf(_model);
        if (index > 0)
        {
            index--;
        }
        else
        {
            index = _list.Count - 1;
        }
        _model = _list[index];
        SetModel();
    }

    public void SetToHelper()
    {
        // Skips the request when this role is already the helper.
        if (_model.id == PlayerModel.helper_id)
            return;
        PlayerRequest.SetHepler(_model.id);
    }

    public void OnClickBrokeThrough()
    {
        if (_model.CanBreakthrough)
        {
            Navigation.OpenViewAsync<RoleBreakView>(true,
                (ret) =>
                {
                    var view = ret as RoleBreakView;
                    view.SetModel(_model);
                });
        }
        else
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200019));
        }
    }

    private void __RoleModelUpdate()
    {
        // Rebuilds the stored state only; nothing is redrawn until RefreshUI.
        SetModelID(_model, _list);
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        SetModel();
    }




    public void __Story_StoryList()
    {
        Navigation.OpenViewAsync<StoryView>(true,
            (ret) =>
            {
                var view = ret as StoryView;
                view.SetModel(_model);
            });

    }

    public void __Role_TakeItem()
    {
        // Full redraw after item use, whereas the nickname and helper handlers below each touch
        // one widget.
        RefreshUI();
    }

    public void __Role_SetNickname()
    {
        NickName.text = _model.GetNickName();
    }

    public void __User_SetHelper()
    {
        HelperTagGo.SetActiveEx(PlayerModel.helper_id == _model.id);
    }


    public void ShowFullPic()
    {
        Navigation.OpenViewAsync<RoleFullView>(false,
            (ret) =>
            {
                var view = ret as RoleFullView;
                view.SetModel(_model);
            });
    }

    private void OnClickMemoryIcon(object o)
    {
        MemoryIcon icon = o as MemoryIcon;
        // Locked memories show a message. Open ones are stored as the selection in MemoryDataModel
        // before MemoryView opens, since that view is opened with no setup callback.
        if (!_model.IsMemoryOpend(icon.Index))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(11501001));
            return;
        }
        ModelMgr.GetInstance().GetModel<MemoryDataModel>().SetSelectingModel(_model.memorys[icon.Index], _model, icon.Index);
        Navigation.OpenViewAsync<MemoryView>(true, null);
    }

    private void OnLongTouchMemoryIcon(object o)
    {
        MemoryIcon icon = o as MemoryIcon;
        // A long press checks only that a memory exists, not that it is unlocked, before showing
        // its info.
        if (_model.memorys[icon.Index] == null)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(11501002));
            return;
        }
        Navigation.OpenViewAsync<MemoryInfoView>(true, (ret) =>
          {
              var view = ret as MemoryInfoView;
              view.SetModel(_model.memorys[icon.Index]);
          });
    }

    public void SetRoleSupLv(object o)
    {
        // Takes the first value of the condition's unit as the role key and swaps _model to that
        // role without redrawing.
        var condition = (Condition)o;
        _model = UserModel<RoleModel, RoleConfig>.Get(condition.Unit.values[0].ToString());
    }

    public void SetRoleEupLv(object o)
    {
        var condition = (Condition)o;
        _model = UserModel<RoleModel, RoleConfig>.Get(condition.Unit.values[0].ToString());
    }

    public void SetRoleLove(object o)
    {
        var condition = (Condition)o;
        _model = UserModel<RoleModel, RoleConfig>.Get(condition.Unit.values[0].ToString());
    }
}
