/*
 * Shows a fill level by scaling the width of a sprite bar and shifting the bar left by half the
 * width it lost.
 */
using UnityEngine;

public class SpriteSlider : MonoBehaviour
{
	public SpriteRenderer Bar;
	public Vector3 originPos = Vector3.zero;
	[Range(0f, 1f)]
	[SerializeField]
	private float _fillAmount = 1f;
	public float FillAmount
	{
		get
		{
			return _fillAmount;
		}

		set
		{
			_fillAmount = value;
			if(Bar != null)
			{
				var totalSize = Bar.sprite.rect.size.x / Bar.transform.localScale.x;
				Bar.size = new Vector2((totalSize) * value, Bar.sprite.rect.size.y / Bar.transform.localScale.y);
				// For example a sprite 200 wide at 0.5 shifts 50 left of originPos; an edit to
				// _fillAmount in the inspector does not run this setter.
				Bar.transform.localPosition = originPos + new Vector3(Bar.sprite.rect.size.x * (value - 1) / 2, 0f);
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		
	}
}
