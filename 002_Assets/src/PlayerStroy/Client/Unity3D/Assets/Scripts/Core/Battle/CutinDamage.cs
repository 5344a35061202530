/*
 * Damage-number popups for battle units: each subclass of DamageAnim overrides PlayDamage to style
 * TextMeshPro text with a font size and a two-tone vertical gradient, and most then pass the value
 * to the unit's ChangeHp. Healing and normal hits use a single text, and normal hits pick their
 * size and colour from the element restraint. The sum animation instead splits the value into one
 * text per digit and reveals them left to right from a coroutine before fading them out. A static
 * flag on it tells other code when a sum is on screen.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DamageHealthAnim : DamageAnim
{
    public TextMeshPro Text;
    public override void PlayDamage(BattleUnit unit)
    {
        // The healing amount is shown unsigned and passed to ChangeHp unchanged, so a positive
        // Value raises HP.
        Text.text = Value.ToString();
        Text.enableVertexGradient = true;
        Text.fontSize = 450;
        Text.colorGradient = new VertexGradient()
        {
            topLeft = new Color32(188, 255, 56, 255),
            topRight = new Color32(188, 255, 56, 255),
            bottomLeft = new Color32(133, 197, 7, 255),
            bottomRight = new Color32(133, 197, 7, 255),
        };
        unit.ChangeHp(Value);
    }
}

public class DamageMissAnim : DamageAnim
{
    public TextMeshPro Text;
    public override void PlayDamage(BattleUnit unit)
    {
        // No text is assigned here, so whatever the text already holds is shown; only size and
        // gradient are set.
        Text.fontSize = 450;
        Text.enableVertexGradient = true;
        Text.colorGradient = new VertexGradient()
        {
            topLeft = new Color32(255, 233, 56, 255),
            topRight = new Color32(255, 233, 56, 255),
            bottomLeft = new Color32(197, 102, 7, 255),
            bottomRight = new Color32(197, 102, 7, 255),
        };
        unit.ChangeHp(Value);
    }
}

public class DamageNormalAnim : DamageAnim
{
    public TextMeshPro Text;
    public override void PlayDamage(BattleUnit unit)
    {
        Text.text = Value.ToString();
        // Critical hits get a trailing '!', e.g. a crit for 120 shows "120!".
        if (IsCrit)
            Text.text += "!";
        Text.enableVertexGradient = true;
        VertexGradient gra = new VertexGradient();
        // Normal is yellow to orange at 450, ToRestraint red at a larger 480, BeRestraint grey at
        // 450; any other value keeps the current font size and leaves the gradient
        // default-constructed.
        switch (Restraint)
        {
            case Com_DamageData.DamageUnit.ElementRestraint.Normal:
                Text.fontSize = 450;
                gra.topLeft = new Color32(255, 233, 56, 255);
                gra.topRight = new Color32(255, 233, 56, 255);
                gra.bottomLeft = new Color32(197, 102, 7, 255);
                gra.bottomRight = new Color32(197, 102, 7, 255);
                break;
            case Com_DamageData.DamageUnit.ElementRestraint.ToRestraint:
                Text.fontSize = 480;
                gra.topLeft = new Color32(255, 53, 49, 255);
                gra.topRight = new Color32(255, 53, 49, 255);
                gra.bottomLeft = new Color32(208, 0, 54, 255);
                gra.bottomRight = new Color32(208, 0, 54, 255);
                break;
            case Com_DamageData.DamageUnit.ElementRestraint.BeRestraint:
                Text.fontSize = 450;
                gra.topLeft = new Color32(194, 194, 194, 255);
                gra.topRight = new Color32(194, 194, 194, 255);
                gra.bottomLeft = new Color32(100, 100, 100, 255);
                gra.bottomRight = new Color32(100, 100, 100, 255);
                break;
            default:
                break;
        }
        Text.colorGradient = gra;
        // Damage is shown positive but applied negated, e.g. Value 50 calls ChangeHp(-50).
        unit.ChangeHp(-Value);
    }
}

public class DamageSumAnim : DamageAnim
{
    /// <summary>
    /// Static, so every sum popup shares it: set when any one starts, cleared when any one finishes
    /// or is destroyed.
    /// </summary>
    public static bool IsPlaying = false;
    public Transform Root;
    public List<TextMeshPro> Texts = new List<TextMeshPro>();
    public override void PlayDamage(BattleUnit unit)
    {
        IsPlaying = true;
        // Only the first text is styled, because any extra digit texts are cloned from it below
        // and so copy this size and gradient.
        Texts[0].enableVertexGradient = true;
        VertexGradient gra = new VertexGradient();
        switch (Restraint)
        {
            case Com_DamageData.DamageUnit.ElementRestraint.Normal:
                Texts[0].fontSize = 450;
                gra.topLeft = new Color32(255, 233, 56, 255);
                gra.topRight = new Color32(255, 233, 56, 255);
                gra.bottomLeft = new Color32(197, 102, 7, 255);
                gra.bottomRight = new Color32(197, 102, 7, 255);
                break;
            case Com_DamageData.DamageUnit.ElementRestraint.ToRestraint:
                Texts[0].fontSize = 480;
                gra.topLeft = new Color32(255, 233, 56, 255);
                gra.topRight = new Color32(255, 233, 56, 255);
                gra.bottomLeft = new Color32(197, 102, 7, 255);
                gra.bottomRight = new Color32(197, 102, 7, 255);
                break;
            case Com_DamageData.DamageUnit.ElementRestraint.BeRestraint:
                Texts[0].fontSize = 450;
                gra.topLeft = new Color32(194, 194, 194, 255);
                gra.topRight = new Color32(194, 194, 194, 255);
                gra.bottomLeft = new Color32(100, 100, 100, 255);
                gra.bottomRight = new Color32(100, 100, 100, 255);
                break;
            default:
                break;
        }
        Texts[0].colorGradient = gra;
        // Peels digits from least significant upward, one text per digit, e.g. 305 fills "5", "0",
        // "3"; the loop runs at least once, so 0 still yields a single "0". Missing texts are
        // cloned under Root, and every digit starts hidden for the coroutine to reveal.
        int index = 0;
        int v = Value;
        while (true)
        {
            int mod = v % 10;
            if (index >= Texts.Count)
                Texts.Add(Instantiate(Texts[0].gameObject, Root.transform).GetComponent<TextMeshPro>());
            Texts[index].text = mod.ToString();
            Texts[index].gameObject.SetActiveEx(false);
            index++;
            v /= 10;
            if (v == 0)
                break;
        }
        // Reversing puts the most significant digit first, so 305 reads "3", "0", "5" left to
        // right.
        Texts.Reverse();
        // Lifetime grows with digit count, e.g. 3 digits give 1.3 + 0.6 = 1.9 seconds, slightly
        // longer than the coroutine's 0.6 + 0.7 + 0.5 = 1.8 seconds.
        this.GetComponent<AutoRelease>().ReleaseTime = 1.3f + Texts.Count * 0.2f;
        this.GetComponent<AutoRelease>().ReEnabled();
        StartCoroutine(PlayTextsShow());
    }

    /// <summary>
    /// Reveals one digit every 0.2 seconds, holds for 0.7 seconds, starts each digit's fade-out
    /// animation, then clears the flag 0.5 seconds later.
    /// </summary>
    IEnumerator PlayTextsShow()
    {
        for (int i = 0; i < Texts.Count; i++)
        {
            Texts[i].gameObject.SetActiveEx(true);
            switch (Restraint)
            {
                case Com_DamageData.DamageUnit.ElementRestraint.Normal:
                    // Digits sit 30 apart starting at -Count*15, e.g. 3 digits land at -45, -15
                    // and 15; ToRestraint spaces them 32 apart for its larger font.
                    Texts[i].transform.localPosition = new Vector3(i * 30 - Texts.Count * 15, 0, 0);
                    break;
                case Com_DamageData.DamageUnit.ElementRestraint.ToRestraint:
                    Texts[i].transform.localPosition = new Vector3(i * 32 - Texts.Count * 16, 0, 0);
                    break;
                case Com_DamageData.DamageUnit.ElementRestraint.BeRestraint:
                    Texts[i].transform.localPosition = new Vector3(i * 30 - Texts.Count * 15, 0, 0);
                    break;
                default:
                    break;
            }
            yield return Yielders.GetWaitForSeconds(0.2f);
        }
        yield return Yielders.GetWaitForSeconds(0.7f);
        for (int i = 0; i < Texts.Count; i++)
        {
            Texts[i].GetComponent<Animator>().Play("SumDamageFadeOut");
        }
        yield return Yielders.GetWaitForSeconds(0.5f);
        IsPlaying = false;
    }

    void OnDestroy()
    {
        // Clears the flag if the object is destroyed before the coroutine ends, which would
        // otherwise leave it set.
        IsPlaying = false;
    }
}
