/*
 * Shows each newly obtained role from RoleModel.modelsAdd in turn. The camera renders into a
 * texture displayed by the RawImage. A reveal coroutine plays a glow effect, then shows the role
 * with its name tip, debut motion and introduce voice. Screen clicks start the next reveal only
 * after the current one finishes. After the last role, the shared list is cleared and the view
 * closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AVG;
using System;

public class RoleGetView : ViewController
{
    public override ViewQueue MyViewQueue => ViewQueue.DialogView;
    public override AidViewType MyAidType => AidViewType.None;
    public Camera camrea;
    public RawImage rawImage;
    public AudioSource RoleAudio;

    private bool _animating = false;
    private int _index = 0;
    public GameObject E_glow_first, E_extract_ten;
    public Live2DRole Role;
    public UIText RoleTip;
    public GameObject TipGo;
    void Start()
    {
        // Shares the same list object, so clearing RoleModel.modelsAdd later also empties models.
        models = RoleModel.modelsAdd;
        // Sized to the design resolution with no depth buffer.
        var _rt = new RenderTexture((int)Utils.DesignWidth, (int)Utils.DesignHeight, 0);
        rawImage.texture = _rt;
        camrea.targetTexture = _rt;
        StartCoroutine(ShowRoleGet());
    }

    public void OnScreenClick()
    {
        // Ignores clicks mid-reveal so _index cannot jump past a role still being shown.
        if (_animating)
            return;
        // With three roles, clicks after the first reveal show indices 1 and 2; the click after
        // that finds _index at 3 and closes.
        if (_index < models.Count)
        {
            StartCoroutine(ShowRoleGet());
        }
        else
        {
            RoleModel.modelsAdd.Clear();
            OnCloseClick();
        }
    }
    public void OnSkipClick()
    {
        OnCloseClick();
    }

    public override void OnCloseClick()
    {
        Time.timeScale = 1f;
        base.OnCloseClick();
    }

    private List<RoleModel> models;

    private IEnumerator ShowRoleGet()
    {
        if (this == null)
            yield return null;
        var model = models[_index];
        // Advanced before the waits so the next click picks the following role.
        _index++;
        _animating = true;
        Role.SetActiveEx(false);
        TipGo.SetActiveEx(false);
        E_glow_first.SetActiveEx(true);
        var partcles = E_glow_first.GetComponentsInChildren<ParticleSystem>();
        foreach (var item in partcles)
        {
            item.Play();
        }
        // The callback hides the role again and sets its UI sorting order.
        model.skin.UpdateLive2D(Role, model.star, (ret) =>
        {
            Role.SetActiveEx(false);
            Role.SetOrder("UI", 1);
        });
        yield return new WaitForSeconds(2.5f);
        Role.SetActiveEx(true);
        TipGo.SetActiveEx(true);
        RoleTip.text = model.Config.role_name + Utils.Color(TextConfig.Tr(10200190), ColorType.Green);
        yield return Yielders.GetWaitForSeconds(0.1f);
        Role.SetMotion("debut", false, string.Empty);
        yield return Yielders.GetWaitForSeconds(0.02f);
        //播放角色音效
        RoleAudio.clip = AudioLoadMgr.I.LoadSync(model.Config.GetIntroduceVoicePath(0));
        RoleAudio.Stop();
        RoleAudio.volume = ModelMgr.GetInstance().GetModel<SettingDataModel>().VoiceVolume;
        RoleAudio.loop = false;
        RoleAudio.gameObject.SetActiveEx(true);
        RoleAudio.Play();


        yield return new WaitForSeconds(1.6f);
        // Re-enables clicks.
        _animating = false;
        Time.timeScale = 1f;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Taken before detaching so the texture can still be released and destroyed.
        var rt = camrea.targetTexture;
        rawImage.texture = null;
        camrea.targetTexture = null;
        if (rt != null)
        {
            rt.Release();
            UnityEngine.Object.Destroy(rt);
        }
        // Returns the voice clip to the loader that supplied it.
        if (RoleAudio.clip != null)
        {
            AudioLoadMgr.I.Destroy(RoleAudio.clip);
        }
    }
}
