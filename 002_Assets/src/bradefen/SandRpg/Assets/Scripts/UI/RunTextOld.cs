/*
 * Scrolls one line of text right to left through a masked box and repeats it. BeginRun waits for
 * the font, sizes the text to its preferred width and places it just past the right edge.
 * LateUpdate then moves it left until it has fully left the box, and ShowEnd puts it back at the
 * start.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(UIImage))]
[RequireComponent(typeof(Mask))]
public class RunText : MonoBehaviour
{
	public UIText Content;
	public Vector2 OriginPos;
	private bool canShow = false;
	private RectTransform rect;
	private Vector2 EndVec2;
	private float Duration;

	private float Speed = 40f;

	private float Fade;

	// Use this for initialization
	void Awake()
	{
		rect = Content.GetComponent<RectTransform>();
		EndVec2 = new Vector2(OriginPos.x, OriginPos.y);
	}

	public void BeginRun(string text)
	{
		StartCoroutine(Run(text));
	}

	IEnumerator Run(string text)
	{

		while (Content.font == null)
		{
			yield return null;
		}
		Content.text = text;
		rect.SetParent(transform);
		rect.anchorMax = rect.anchorMin = new Vector2(1f, 0.5f);
		rect.pivot = new Vector2(0f, 0.5f);
		rect.anchoredPosition = Vector2.zero;
		rect.sizeDelta = new Vector2(Content.preferredWidth, rect.rect.height);
		// The travel distance is the box width plus the text width, for example 300 + 100 = 400,
		// which takes about 10 s per pass at Speed 40.
		var distance = ((RectTransform)transform).rect.width + rect.rect.width;
		EndVec2 = -Vector2.right * distance;
		Duration = distance / Speed;
		OriginPos = Vector2.zero;
		Fade = 0f;
		canShow = true;
		yield break;
	}

	// Update is called once per frame
	void LateUpdate()
	{
		if (canShow)
		{
			var posx = rect.anchoredPosition.x - Time.deltaTime * Speed;
			rect.anchoredPosition = Vector2.right * posx;
			if (posx < EndVec2.x)
			{
				canShow = false;
				ShowEnd();
			}
		}
	}

	void ShowEnd()
	{
		rect.anchoredPosition = OriginPos;
		Fade = 0f;
		canShow = true;
	}
}
