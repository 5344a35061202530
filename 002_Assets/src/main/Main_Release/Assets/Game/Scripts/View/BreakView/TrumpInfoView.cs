/*
 * Detail view for one trump. It shows name, rarity, element, stars, stats, skills, description and
 * lock and team markers, with arrows to page through a list and buttons to break, decompose, sell
 * or lock. SetModel looks the trump up by id. RefreshUI replaces the list with TrumpListView's
 * when that view is open, then SetTrumpInfo draws everything, or closes the view if no trump was
 * found. Each action opens another view or sends a request, and the __Trump_ handlers then close
 * the view or update the lock markers.
 */
using DG.Tweening;
using UnityEngine;
public class TrumpInfoView : ViewController
{
    public UIText Name;
    public UIImage Quality;
    public UIImage Element;

    public UIImage[] Stars;//星级

    public UIText HP;
    public UIText ATK;
    public UIText SPD;

    public UIText SkillName;
    public UIText SkillTime;
    public SkillIcon Skill;
    public UIText SkillDes1;
    public UIText SkillDes2;
    public GameObject Skill2Go;

    public GameObject AidSkillGo;
    public GameObject MasterSkillGo;

    public UIText AidSkillDes;
    public UIText AidSkillCount;
    public UIText MasterSkillDes;
    public UIText MasterSkillCount;

    public UIText TrumpDes;

    public UIImage Icon;
    public GameObject LockGo;
    public GameObject UnlockGo;

    public GameObject TeamTagGo;

    public VELDEBEXButton EvolutionBtn;
    public VELDEBEXButton VELDEBEXLeftButton;
    public VELDEBEXButton VELDEBEXRightButton;
    /// <summary>
    /// Current trump; the arrow handlers replace it and every action reads it.
    /// </summary>
    protected TrumpModel mModel;
    /// <summary>
    /// List that the arrows page through; it may be null, which hides them.
    /// </summary>
    protected System.Collections.Generic.List<TrumpModel> mTrumpModels;
    protected bool isInit = true;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.TopLeft; }
    }

    public override string ViewNameStr
    {
        get { return TextConfig.Tr(10000048); }
    }

    public void SetModel(string id, System.Collections.Generic.List<TrumpModel> list = null)
    {
        // The list passed here is replaced in RefreshUI whenever a TrumpListView is open.
        mTrumpModels = list;
        mModel = TrumpModel.Get(id);
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        TrumpListView trumpListView = ViewController.Navigation.GetView<TrumpListView>();
        if (trumpListView)
        {
            mTrumpModels = trumpListView.UpdateList();
        }
        SetTrumpInfo();

    }
    protected void SetTrumpInfo()
    {
        if (mModel == null)
        {
            OnCloseClick();
        }
        else
        {
            // The arrows appear only when there is more than one trump to page through.
            VELDEBEXLeftButton.SetActiveEx(mTrumpModels != null && mTrumpModels.Count > 1);
            VELDEBEXRightButton.SetActiveEx(mTrumpModels != null && mTrumpModels.Count > 1);

            // SetConfig writes the base stats first and the model's own Hp, Atk and Spd below
            // overwrite them, so this call must come before those lines.
            SetConfig(mModel.Config);
            for (int i = 0, max = Stars.Length; i < max; i++)
            {
                // Star i is shown while star exceeds i.
                Stars[i].enabled = mModel.star > i;
            }
            if (mModel.is_lock)
            {
                UnlockGo.SetActiveEx(false);
                LockGo.SetActiveEx(true);
            }
            else
            {
                LockGo.SetActiveEx(false);
                UnlockGo.SetActiveEx(true);
            }
            // The team tag checks team membership only, not helper status.
            TeamTagGo.SetActiveEx(TeamModel.TrumpInTeam(mModel));
            HP.text = mModel.Hp.ToString();
            ATK.text = mModel.Atk.ToString();
            SPD.text = mModel.Spd.ToString();
            SetBupEffect();
        }
    }

    public virtual void SetConfig(TrumpConfig cfg)
    {
        Name.text = cfg.trump_name;
        Quality.spriteInfo = cfg.GetRarityIcon();
        Element.spriteInfo = cfg.GetElementIcon();
        HP.text = cfg.hp.ToString();
        ATK.text = cfg.attack.ToString();
        SPD.text = cfg.speed.ToString();
        Icon.spriteInfo = cfg.GetIconBig();
    }

    void SetBupEffect()
    {
        SkillConfig skillConfig = ConfigModel<SkillConfig>.Get(mModel.Config.skill_id);
        SkillName.text = skillConfig.skill_name;
        SkillDes1.text = skillConfig.description;
        SkillTime.text = $"{skillConfig.power}s";
        if (string.IsNullOrEmpty(skillConfig.description2))
        {
            Skill2Go.SetActiveEx(false);
        }
        else
        {
            Skill2Go.SetActiveEx(true);
            RectTransform skillDes1Rect = SkillDes1.transform.parent as RectTransform;
            RectTransform skillDes2Rect = Skill2Go.transform as RectTransform;
            // Stacks the second description below the first one's parent, using the first text's
            // preferred height plus 8.
            skillDes2Rect.anchoredPosition = skillDes1Rect.anchoredPosition - Vector2.up * (SkillDes1.preferredHeight + 8f);
            SkillDes2.text = skillConfig.description2;
        }

        Skill.SetConfig(skillConfig);

        SubSkillConfig aidSubSkillConfig = null;
        SubSkillConfig masterSubSkillConfig = null;
        // Type 3 fills the master slot and type 4 the aid slot. Later matches replace earlier
        // ones, and ids with no config are skipped.
        foreach (var item in mModel.Config.SubSkillId)
        {
            SubSkillConfig subSkillConfig = ConfigModel<SubSkillConfig>.Get(item);
            if (subSkillConfig == null) continue;
            if (subSkillConfig.skill_type == 3)//师匠技
            {
                masterSubSkillConfig = subSkillConfig;
            }
            else if (subSkillConfig.skill_type == 4)
            {
                aidSubSkillConfig = subSkillConfig;
            }
        }
        if (aidSubSkillConfig != null)
        {
            AidSkillGo.SetActiveEx(true);
            AidSkillDes.text = aidSubSkillConfig.description;
        }
        else
        {
            AidSkillGo.SetActiveEx(false);
        }
        if (masterSubSkillConfig != null)
        {
            MasterSkillGo.SetActiveEx(true);
            MasterSkillDes.text =masterSubSkillConfig.description;
        }
        else
        {
            MasterSkillGo.SetActiveEx(false);
        }
        TrumpDes.text = mModel.Config.description;
    }


    public void OnLeftClick()
    {
        // Wraps around: from index 0 it moves to the last trump. A model not in the list gives -1,
        // which also moves to the last.
        int index = mTrumpModels.IndexOf(mModel);
        if (index > 0)
        {
            index--;
        }
        else
        {
            index = mTrumpModels.Count - 1;
        }
        mModel = mTrumpModels[index];
        SetTrumpInfo();
    }

    public void OnRightClick()
    {
        // Past the end it wraps to 0. A model not in the list gives -1, which becomes 0.
        int index = mTrumpModels.IndexOf(mModel);
        if (index < mTrumpModels.Count - 1)
        {
            index++;
        }
        else
        {
            index = 0;
        }
        mModel = mTrumpModels[index];
        SetTrumpInfo();
    }

    public void Evolution()
    {
        // Counts are refreshed and the trump is looked up again by id, so CanEvolution reflects
        // the current state before the break view opens with that fresh model.
        TrumpModel.UpdateTrumpCounts();
        TrumpModel m = TrumpModel.Get(mModel.id);
        if (m.CanEvolution)
        {
            ViewController.Navigation.OpenViewAsync<TrumpBreakView>(true, (ret) =>
            {
                TrumpBreakView TrumpBreakView = ret as TrumpBreakView;
                TrumpBreakView.SetModel(TrumpModel.Get(mModel.id));
            });
        }
        else
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200021));
        }
    }

    public void BrokenDown()
    {
        // DeleteEnabled(0) is checked for this single trump before the breakdown preview opens
        // with a one-item list.
        if (!mModel.DeleteEnabled(0))
            return;
        ViewController.Navigation.OpenViewAsync<TrumpBrokenListView>(true, (ret) =>
        {
            TrumpBrokenListView view = ret as TrumpBrokenListView;
            System.Collections.Generic.List<TrumpModel> list = new System.Collections.Generic.List<TrumpModel>();
            list.Add(mModel);
            view.SetModels(list);
        });
    }

    void ConfirmBreakDown()
    {
        // Decomposes only this trump, by its id.
        TrumpRequest.TrumpDecompose(mModel.id);
    }

    void __Trump_Decompose()
    {
        OnCloseClick();
    }


    public void Sell()
    {
        // Same pattern as BrokenDown, but it checks DeleteEnabled(1) and opens the sale list.
        if (!mModel.DeleteEnabled(1))
            return;
        ViewController.Navigation.OpenViewAsync<TrumpSaleListView>(true, (ret) =>
        {
            TrumpSaleListView view = ret as TrumpSaleListView;
            System.Collections.Generic.List<TrumpModel> list = new System.Collections.Generic.List<TrumpModel>();
            list.Add(mModel);
            view.SetModels(list);
        });
    }
    void ConfirmSell()
    {
        TrumpRequest.TrumpSell(mModel.id);
    }
    void __Trump_Sell()
    {
        OnCloseClick();
    }
    public void Lock()
    {
        // The lock state is read from a fresh lookup by id, and the request asks for the opposite
        // state.
        TrumpModel model = TrumpModel.Get(mModel.id);
        TrumpRequest.SetLock(mModel.id, !model.is_lock);
    }
    public void __Trump_SetLock()
    {
        // Shows whichever of the lock and unlock markers matches mModel.is_lock.
        if (mModel.is_lock)
        {
            UnlockGo.SetActiveEx(false);
            LockGo.SetActiveEx(true);
        }
        else
        {
            LockGo.SetActiveEx(false);
            UnlockGo.SetActiveEx(true);
        }
    }
}
