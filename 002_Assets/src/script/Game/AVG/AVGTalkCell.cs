/*
 * A dialogue bubble with a left layout and a right layout. Init shows one of the two roots and
 * sets that side's portrait. SetText writes the line into both text slots and picks a height.
 * MoveUp slides the cell and can fade it out.
 */
using UnityEngine;
using UnityEngine.UI;
using AVG;

public class AVGTalkCell : MonoBehaviour
{
    public enum Duration
    {
        None,
        Left,
        LeftFlip,
        Right,
        RightFlip,
        Top,
        TopFlip,
        Bottom,
        BottomFlip,
    }

    public RectTransform Trans;

    public GameObject[] Root;
    public UIImage[] Head;
    public Text[] Str;

    // Use this for initialization
    void Start () {
		
	}

    public virtual void Init(RoleModel role, Duration duration)
    {
        // Only Left uses slot 0; every other value, None included, uses slot 1. A null role falls
        // back to the default head sprite.
        if (duration == Duration.Left)
        {
            Root[0].SetActiveEx(true);
            Root[1].SetActiveEx(false);
            
            Head[0].spriteInfo = role != null? role.GetIcon() : Loader.GetSpriteInfo("Head/head_0");
        }
        else 
        {
            Root[0].SetActiveEx(false);
            Root[1].SetActiveEx(true);
            Head[1].spriteInfo = role != null ? role.GetIcon() : Loader.GetSpriteInfo("Head/head_0");
        }
    }

    public virtual void SetText(string text)
    {
        // Both slots are filled so either layout is ready to show. Text longer than 30 characters
        // gets height 169, otherwise 135, and the width is kept. Null text throws at Length.
        Str[0].text = text;
        Str[1].text = text;

        if(text.Length >30)
        {
            Trans.sizeDelta = new Vector2(Trans.sizeDelta.x, 169);
        }
        else
        {
            Trans.sizeDelta = new Vector2(Trans.sizeDelta.x, 135);
        }
    }

    public void MoveUp(float y, bool fade)
    {
        // Moves the cell to (0, y) over 0.2 s. With fade, alpha goes to 0 over the same time and
        // the object is then deactivated.
        var ActMoveTo = new ActMoveTo();
        ActMoveTo.time = 0.2f;
        ActMoveTo.end = new Vector3(0, y);
        ActMoveTo.run(gameObject);

        if(fade)
        {
            var ActFadeTo = new ActFadeTo();
            ActFadeTo.time = 0.2f;
            ActFadeTo.end = 0;
            ActFadeTo.onEnd = () => { gameObject.SetActiveEx(false); };
            ActFadeTo.run(gameObject);
        }
    }
}
