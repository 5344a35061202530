/*
 * Damage-number UI; SetDamage has an empty body. PlaySumDamage writes a total one character at a
 * time, reusing the template's parent for the first character and cloning it for each later one,
 * 50 units apart and centred, 0.1 s apart.
 */
using TMPro;
using UnityEngine;

public class BattleDamageText : MonoBehaviour {

    public TextMeshProUGUI[] Text;
    public GameObject SumDamage;
    public GameObject[] Total;
    public TextMeshProUGUI SumDamageText;

    public void SetDamage(Com_DamageData.DamageUnit.DamageType type, int value) {

    }

    System.Collections.IEnumerator PlaySumDamage(string damage)
    {
        // Keeps the object alive for the whole reveal: "1234" gives 1.9 s.
        GetComponent<SpineEffectAutoRelease>().ReleaseTime = damage.Length * 0.1f + 1.5f;
        yield return new WaitForSeconds(0.05f);
        // Integer centring: four characters start at -100, so they sit at -100, -50, 0 and 50.
        float x = -damage.Length * 50 / 2;
        for (int i = 0; i < damage.Length; i++)
        {
            GameObject orginCpy;
            if(i == 0)
            {
                orginCpy = SumDamageText.transform.parent.gameObject;
            }
            else
            {
                orginCpy = GameObject.Instantiate(SumDamageText.transform.parent.gameObject, SumDamage.transform);
            }
            orginCpy.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = damage.Substring(i, 1);
            orginCpy.transform.localPosition = new Vector3(x + i * 50, 0);
            orginCpy.SetActiveEx(true);
            // Total entries are turned on in step with the characters; characters past the array's
            // end get none.
            if (i < Total.Length)
            {
                Total[i].SetActiveEx(true);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
