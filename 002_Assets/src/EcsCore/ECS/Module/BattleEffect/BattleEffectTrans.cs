/*
 * Drives the cut-in and cut-out transition effects of a battle and a skill-name banner on a camera
 * object. Start loads each of the four asset loaders and then hides it, so the later methods only
 * have to toggle visibility. CutInFinished hides all three cut-in loaders after 0.4 seconds, so it
 * can close a role or a boss cut-in. SetSkillName fills the banner text, and SkillNameVisible
 * shows it and schedules its own fade-out.
 */
using System.Collections;
using System.Collections.Generic;
using Anim;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class BattleEffectTrans : MonoBehaviour
{
    public AssetBundleLoader CutInRole1;
    public AssetBundleLoader CutInRole2;
    public AssetBundleLoader CutInBoss;
    public AssetBundleLoader CutOut;

    public GameObject SkillNameRoot;
    public TextMesh SkillName;

	// Use this for initialization
	void Start ()
    {
        CutInRole1.Load();
        CutInRole1.SetActiveEx(false);

        CutInRole2.Load();
        CutInRole2.SetActiveEx(false);

        CutInBoss.Load();
        CutInBoss.SetActiveEx(false);

        CutOut.Load();
        CutOut.SetActiveEx(false);

        SkillNameRoot.SetActiveEx(false);
    }
	
    public void SetSkillName(string name)
    {
        // The incoming key is swapped for its localized text before it is displayed.
        name = LocalizationMgr.I.GetLanguage(name);
        SkillName.text = name;
    }

    public void SkillNameVisible(bool v)
    {
        SkillNameRoot.SetActiveEx(v);
        if (v)
        {
            SpriteRenderer root_sr = SkillNameRoot.GetComponent<SpriteRenderer>();
            // The fades added below end at alpha zero, so showing the banner again first resets
            // the root and the text to full alpha.
            root_sr.color = Color.white;
            SkillName.color = new Color(89.0f / 255, 44.0f / 255, 9.0f / 255, 1);

            FadeTo t = Action.AddAction<FadeTo>(SkillNameRoot);
            t.ReleaseType = ReleaseType.ReleaseAction;
            t.End = 0;
            // The config value is divided by 1000, so a value of 1500 delays the fade by 1.5
            // seconds.
            t.Delay = ConfigModel<GameConfigConfig>.User.cutin_skillname_fadeout / 1000f;
            // The text gets its own FadeTo with the same delay, so the text and its background
            // fade together.
            t = Action.AddAction<FadeTo>(SkillName.gameObject);
            t.ReleaseType = ReleaseType.ReleaseAction;
            t.End = 0;
            t.Delay = ConfigModel<GameConfigConfig>.User.cutin_skillname_fadeout / 1000f;
        }
    }

    public IEnumerator CutInStartRole(BattleUnit unit)
    {
        Vector3 pos = unit.transform.localPosition;
        // The unit is pushed to z 10 while the cut-in plays, and its saved position is restored at
        // the end.
        unit.transform.localPosition = new Vector3(pos.x, pos.y, 10);

        // The first role effect is parented to the unit so it sits on it, then moved back under
        // this object once it is done.
        CutInRole1.transform.SetParent(unit.transform);
        CutInRole1.transform.localPosition = Vector3.zero;
        CutInRole1.SetActiveEx(true);
        CutInRole2.SetActiveEx(false);
        CutInBoss.SetActiveEx(false);
        yield return Yielders.GetWaitForSeconds(0.2f);
        yield return Yielders.GetWaitForSeconds(0.2f);
        // Role2 appears 0.4 seconds in, and role1 is hidden 0.18 seconds later, 0.58 seconds after
        // the start.
        CutInRole2.SetActiveEx(true);
        yield return Yielders.GetWaitForSeconds(0.18f);
        CutInRole1.SetActiveEx(false);
        CutInRole1.transform.SetParent(this.transform);
        unit.transform.localPosition = pos;
    }

    public IEnumerator CutInStartBoss()
    {
        CutInBoss.SetActiveEx(true);
        CutInRole1.SetActiveEx(false);
        CutInRole2.SetActiveEx(false);
        yield return Yielders.GetWaitForSeconds(0.2f);
    }

    public IEnumerator CutInFinished()
    {
        yield return Yielders.GetWaitForSeconds(0.4f);
        CutInRole1.SetActiveEx(false);
        CutInRole2.SetActiveEx(false);
        CutInBoss.SetActiveEx(false);
    }

    public void CutOutStart()
    {
        CutOut.SetActiveEx(true);
    }
}
