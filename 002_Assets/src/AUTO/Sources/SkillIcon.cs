/*
 * Cell that shows a skill's icon, element badge and corner sprite, plus an optional lock. It
 * forwards button press and release to parent objects as OnCellPointerDown and OnCellPointerUp
 * messages, and it opens a SkillTipView anchored to itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SkillIcon : TableViewCell
{
    public UIImage Icon;
    public UIImage Element;
    public UIImage SkillType;
    public GameObject LockGo;
    public VELDEBEXButton Btn;
    ISkillConfig _config;
    RoleModel _role;
    bool _CheckOpenState = false;


    private void Start()
    {
        if (Btn != null)
        {
            Btn.onPointDown.AddListener(OnPointerDown);
            Btn.onPointUp.AddListener(OnPointerUp);
        }
    }

    public void SetConfig(ISkillConfig config, RoleModel model = null, bool checkOpenState = true)
    {
        _role = model;
        _config = config;
        _CheckOpenState = checkOpenState;
        SetConfig();
    }


    void SetConfig()
    {
        Icon.spriteInfo = _config.GetSkillSprite();
        // Only role and trump skills are cast to SkillConfig to get an element icon, and even then
        // the badge is enabled only for active damage skills; other types hide it.
        if (_config.ConfigType == SkillConfigType.RoleSkill || _config.ConfigType == SkillConfigType.TrumpSkill)
        {
            Element.enabled = (_config as SkillConfig).IsRoleActiveDamageSkill;
            Element.spriteInfo = (_config as SkillConfig).GetElementIcon();
        }
        else
        {
            Element.enabled = false;
        }
        SkillType.spriteInfo = _config.GetCornerSprite();
        if (LockGo)
        {
            // The lock shows when open-state checking is on and the skill is not yet open.
            LockGo.SetActiveEx(_CheckOpenState && !_config.OpenState);
        }
    }

    public override void OnCellClick()
    {
        base.OnCellClick();
    }

    public void OnPointerDown()
    {
        SendMessageUpwards("OnCellPointerDown", this, SendMessageOptions.DontRequireReceiver);
        // Sets ignoreBtnAudio before playing this handler's own click sound.
        ignoreBtnAudio = true;
        AudioPlayer.PlayUIClick("Sound/ui/button001");
    }

    public void OnPointerUp()
    {
        SendMessageUpwards("OnCellPointerUp", this, SendMessageOptions.DontRequireReceiver);
    }

    public void OnShowSkillTip()
    {
        Navigation.OpenViewAsync<SkillTipView>(false, ret =>
         {
             SkillTipView _view = ret as SkillTipView;
             // Passing 1334 as fixedX leaves the tip's x to the clamping in
             // SkillTipView.SetPosition.
             _view.SetSkillTip(_config, GetComponent<RectTransform>(),1334, _role);
         });
    }
}
