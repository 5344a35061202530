/*
 * Builds a dropdown on top of VELDEBEXButton. Clicking the host button opens a list built from the
 * option list, clicking an item stores its index as the value, and clicking the blocker closes the
 * list. Awake caches the buttons, the CanvasGroup and the ScrollRect transforms. Start then wires
 * the click listeners, forces top-anchored layout and measures the list height, item height and
 * gap, which UpdateContent needs later. The template item is reused as the first entry, and
 * further items are cloned on demand and pooled. Show and Hide fade the list's alpha through one
 * shared coroutine, and RefreshShownValue copies the selected option into the caption.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

[AddComponentMenu("BYXUI/VELDEBEXDropdown")]
[RequireComponent(typeof(RectTransform), typeof(VELDEBEXButton))]
public class VELDEBEXDropdown : MonoBehaviour
{
    /// <summary>
    /// Serializable option holding a text and a sprite; the constructors allow either to be left
    /// unset, and RefreshShownValue shows a missing text as an empty caption.
    /// </summary>
    [System.Serializable]
    public class OptionData
    {
        [SerializeField]
        private string m_Text;
        [SerializeField]
        private SpriteInfo m_SpriteInfo;

        public OptionData() { }
        public OptionData(string text)
        {
            this.text = text;
        }
        public OptionData(SpriteInfo spriteInfo)
        {
            this.spriteInfo = spriteInfo;
        }
        public OptionData(string text, SpriteInfo spriteInfo)
        {
            this.text = text;
            this.spriteInfo = spriteInfo;
        }

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
        public SpriteInfo spriteInfo
        {
            get { return m_SpriteInfo; }
            set { m_SpriteInfo = value; }
        }
    }

    /// <summary>
    /// Event carrying the selected option index, raised by the value setter.
    /// </summary>
    [System.Serializable]
    public class DropdownEvent : UnityEvent<int> { }

    /// <summary>
    /// 下拉菜单对象
    /// </summary>
    public GameObject dropdownList;
    /// <summary>
    /// 背景遮挡对象
    /// </summary>
    public GameObject blocker;
    /// <summary>
    /// 当前显示文本组件
    /// </summary>
    public UIText captionText;
    /// <summary>
    /// 当前显示图片组件
    /// </summary>
    public UIImage captionImage;
    /// <summary>
    /// Item模板
    /// </summary>
    public VELDEBEXDropdownItem itemTemplate;
    /// <summary>
    /// 所有Item
    /// </summary>
    private List<VELDEBEXDropdownItem> items = new List<VELDEBEXDropdownItem>();

    /// <summary>
    /// Dropdown按钮
    /// </summary>
    private VELDEBEXButton dropdownBtn;
    /// <summary>
    /// Blocker按钮
    /// </summary>
    private VELDEBEXButton blockerBtn;
    /// <summary>
    /// Button on the template item; its listener passes the template, which Start makes items[0].
    /// </summary>
    private VELDEBEXButton itemBtn;
    /// <summary>
    /// 下拉菜单组
    /// </summary>
    private CanvasGroup canvasGroup;
    /// <summary>
    /// RectTransform of the ScrollRect; UpdateContent sets its height to at most listHeight.
    /// </summary>
    private RectTransform listRectTransform;
    /// <summary>
    /// ScrollRect content, resized in UpdateContent to fit every option.
    /// </summary>
    private RectTransform contentRectTransform;
    /// <summary>
    /// 列表高度
    /// </summary>
    private float listHeight;
    /// <summary>
    /// Item高度
    /// </summary>
    private float itemHeight;
    /// <summary>
    /// Item顶部和底部间隔
    /// </summary>
    private float itemOffset;
    /// <summary>
    /// Running fade, stopped before a new fade starts so that a show and a hide never run together.
    /// </summary>
    private Coroutine fadeCoroutine;
    /// <summary>
    /// True between Show and Hide; it blocks a repeated Show and makes Hide do nothing while
    /// closed.
    /// </summary>
    private bool showList;

    [Space]
    [SerializeField]
    private List<OptionData> m_Options = new List<OptionData>();
    /// <summary>
    /// Replacing the whole list refreshes the caption but raises no onValueChanged.
    /// </summary>
    public List<OptionData> options
    {
        get { return m_Options; }
        set { m_Options = value; RefreshShownValue(); }
    }
    [Space]
    public DropdownEvent onValueChanged = new DropdownEvent();

    /// <summary>
    /// dropdownList, blocker and itemTemplate must be assigned, and dropdownList must contain a
    /// ScrollRect, because they are dereferenced here without checks.
    /// </summary>
    private void Awake()
    {
        dropdownBtn = GetOrAddComponent<VELDEBEXButton>(gameObject);
        blockerBtn = GetOrAddComponent<VELDEBEXButton>(blocker);
        itemBtn= GetOrAddComponent<VELDEBEXButton>(itemTemplate.gameObject);

        canvasGroup = GetOrAddComponent<CanvasGroup>(dropdownList);
        ScrollRect scrollRect = dropdownList.GetComponentInChildren<ScrollRect>();
        listRectTransform = scrollRect.transform as RectTransform;
        contentRectTransform = scrollRect.content;
    }

    private void Start()
    {
        dropdownBtn.onClick.AddListener(OnDropdownClick);
        blockerBtn.onClick.AddListener(OnBlockerClick);
        // The template's index comes from the last SetData call on it, as for every pooled item.
        itemBtn.onClick.AddListener(() => { OnItemClick(itemTemplate); });

        // With both anchors on the bottom edge and a top pivot, the list hangs below the dropdown
        // and grows downwards as its height changes.
        listRectTransform.anchorMin = new Vector2(0, 0);
        listRectTransform.anchorMax = new Vector2(1, 0);
        listRectTransform.pivot = new Vector2(0.5f, 1);
        // The scene height of the list is kept as the largest height the list may take.
        listHeight = listRectTransform.rect.height;

        // A top anchor and top pivot make item y offsets count down from the top of the content.
        contentRectTransform.anchorMin = new Vector2(0, 1);
        contentRectTransform.anchorMax = new Vector2(1, 1);
        contentRectTransform.pivot = new Vector2(0.5f, 1);

        RectTransform itemRectTransform = (itemTemplate.transform as RectTransform);
        itemRectTransform.anchorMin = new Vector2(0, 1);
        itemRectTransform.anchorMax = new Vector2(1, 1);
        itemRectTransform.pivot = new Vector2(0.5f, 1);
        itemHeight = itemRectTransform.rect.height;
        // The template's distance from the content top becomes the gap above, between and below
        // items; a template at y = -10 gives itemOffset 10.
        itemOffset = Mathf.Abs(itemRectTransform.anchoredPosition.y);

        // The template becomes items[0], so UpdateContent reuses it for the first option.
        items.Add(itemTemplate);
    }

    [Space]
    [SerializeField]
    private int m_Value;
    public int value
    {
        get { return m_Value; }
        set
        {
            // While playing, setting the same index, or any index with no options, only stores it;
            // in the editor, any in-range value refreshes and notifies.
            int prevValue = m_Value;
            m_Value = value;
            if (Application.isPlaying)
            {
                if (prevValue == m_Value || options.Count == 0)
                    return;
            }
            // An out-of-range value is stored without refreshing or notifying; RefreshShownValue
            // clamps it later, so with 3 options a stored 5 shows option 2.
            if (m_Value >= 0 && m_Value < options.Count)
            {
                RefreshShownValue();
                // Notify all listeners
                onValueChanged.Invoke(m_Value);
            }
        }
    }

    #region 下拉列表显示隐藏
    /// <summary>
    /// 下拉列表点击
    /// </summary>
    private void OnDropdownClick()
    {
        Show();
    }

    /// <summary>
    /// True only when the GameObject is active in the hierarchy and this component is enabled,
    /// which StartCoroutine needs.
    /// </summary>
    private bool IsActive()
    {
        if (this.gameObject.activeInHierarchy && this.enabled)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void Show()
    {
        // Ignored while inactive, while the dropdown button is not interactable, or when the list
        // is already open.
        if (!IsActive() || !dropdownBtn.IsInteractable() || showList)
            return;
        showList = true;
        // The list is activated before layout runs, and the fade starts from the current alpha, so
        // reopening during a fade-out continues from that alpha.
        dropdownList.SetActiveEx(true);
        UpdateContent();
        if (fadeCoroutine != null)
        {
            StopCoroutine(fadeCoroutine);
        }
        fadeCoroutine = StartCoroutine(AlphaFade(canvasGroup.alpha, 1f, null));
    }
    /// <summary>
    /// 更新下拉列表内容
    /// </summary>
    private void UpdateContent()
    {
        // Items are reused by position, and only options beyond the existing pool get a clone.
        for (int i = 0; i < options.Count; i++)
        {
            OptionData optionData = options[i];
            //克隆Item
            VELDEBEXDropdownItem item;
            if (i < items.Count)
                item = items[i];
            else
            {
                // Clones go under the template's parent with local layout kept, and each gets a
                // listener bound to itself.
                item = GameObject.Instantiate<VELDEBEXDropdownItem>(itemTemplate, itemTemplate.transform.parent, false);
                VELDEBEXButton pointer = GetOrAddComponent<VELDEBEXButton>(item.gameObject);
                pointer.onClick.AddListener(() => { OnItemClick(item); });
                items.Add(item);
            }
            item.gameObject.SetActiveEx(true);
            item.SetData(optionData, i);
            // Every item is deselected first, and then only the one matching value is selected and
            // shows its checkmark.
            item.DeSelect();
            if (value == i)
            {
                item.Select();
            }
            //设置位置和大小
            RectTransform itemRectTransform = item.transform as RectTransform;
            Vector2 pos = itemRectTransform.anchoredPosition;
            // Item i's top lies i*(itemHeight+itemOffset)+itemOffset below the content top; with
            // height 40 and gap 10, item 2 sits at y = -110.
            pos.y = -(i * (itemHeight + itemOffset) + itemOffset);
            itemRectTransform.anchoredPosition = pos;
        }

        // Surplus pooled items are hidden, not destroyed, so that a longer list can reuse them
        // later.
        for (int i = options.Count; i < items.Count; i++)
        {
            items[i].gameObject.SetActiveEx(false);
        }

        Vector2 sizeDelta = contentRectTransform.sizeDelta;
        // Content fits all items plus a trailing gap, but never less than one item with a gap on
        // each side: 3 options of 40 with gap 10 give 160, and 0 options give 60.
        sizeDelta.y = Mathf.Max(itemHeight + itemOffset * 2, options.Count * (itemHeight + itemOffset) + itemOffset);
        contentRectTransform.sizeDelta = sizeDelta;
        Vector2 listSizeDelta = listRectTransform.sizeDelta;
        // The visible list takes the content height up to listHeight, and the ScrollRect scrolls
        // beyond that; content of 160 with listHeight 120 gives 120.
        listSizeDelta.y = Mathf.Min(listHeight, sizeDelta.y);
        listRectTransform.sizeDelta = listSizeDelta;
    }
    private void OnBlockerClick()
    {
        Hide();
    }
    /// <summary>
    /// 选项点击
    /// </summary>
    /// <param name="item"></param>
    private void OnItemClick(VELDEBEXDropdownItem item)
    {
        // Through the setter, the caption refreshes and onValueChanged fires only when the index
        // actually changed.
        value = item.index;
        Hide();
    }
    private void Hide()
    {
        if (showList)
        {
            showList = false;
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
            }
            // The list stays active while it fades and is deactivated only by the end callback; a
            // Show that stops this coroutine also skips the deactivation.
            fadeCoroutine = StartCoroutine(AlphaFade(canvasGroup.alpha, 0, () => { dropdownList.SetActiveEx(false); }));
            // Focus returns to the dropdown button after closing.
            dropdownBtn.Select();
        }
    }

    #endregion

    /// <summary>
    /// 透明度过渡
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="endCallback"></param>
    IEnumerator AlphaFade(float start, float end, UnityAction endCallback)
    {
        //2x第0帧0秒，第1帧0.15秒
        Vector2 fadeTime = new Vector2(0, 0.15f);
        // Alpha moves linearly from start to end over 0.15 seconds of scaled time, one step per
        // frame, and the first frame sets exactly start.
        while (fadeTime.x < fadeTime.y)
        {
            float a = fadeTime.x / fadeTime.y;
            canvasGroup.alpha = Mathf.Lerp(start, end, a);
            yield return null;
            fadeTime.x += Time.deltaTime;
        }
        // The loop exits before the fraction reaches 1, so end is set explicitly before the
        // callback runs.
        canvasGroup.alpha = end;
        if (endCallback != null)
        {
            endCallback.Invoke();
        }
    }

    /// <summary>
    /// 填充特定类型数据列表
    /// </summary>
    /// <param name="options"></param>
    public void AddOptions(List<OptionData> options)
    {
        // Appends to the current list; value is unchanged, so the caption shows the stored index
        // clamped to the new count.
        this.options.AddRange(options);
        RefreshShownValue();
    }
    /// <summary>
    /// 填充字符串列表
    /// </summary>
    /// <param name="options"></param>
    public void AddOptions(List<string> options)
    {
        // Each string becomes an option without a sprite.
        for (int i = 0; i < options.Count; i++)
        {
            this.options.Add(new OptionData(options[i]));
        }
        RefreshShownValue();
    }
    /// <summary>
    /// 填充Sprite列表
    /// </summary>
    /// <param name="options"></param>
    public void AddOptions(List<SpriteInfo> options)
    {
        // Each sprite becomes an option without text.
        for (int i = 0; i < options.Count; i++)
        {
            this.options.Add(new OptionData(options[i]));
        }
        RefreshShownValue();
    }
    public void ClearOptions()
    {
        // m_Value is kept, so options added later show that old index, clamped.
        options.Clear();
        RefreshShownValue();
    }

    /// <summary>
    /// With no options, a blank OptionData is shown, which empties the caption text and hides the
    /// image; otherwise the stored index is clamped into range.
    /// </summary>
    public void RefreshShownValue()
    {
        OptionData optionData = new OptionData();
        if (options.Count > 0)
            optionData = options[Mathf.Clamp(m_Value, 0, options.Count - 1)];

        if (captionText)
        {
            if (optionData != null && optionData.text != null)
                captionText.text = optionData.text;
            else
                captionText.text = string.Empty;
        }
        if (captionImage)
        {
            if (optionData != null)
                captionImage.spriteInfo = optionData.spriteInfo;
            else
                captionImage.spriteInfo = null;
            // The caption image is hidden whenever the shown option has no sprite.
            captionImage.enabled = (optionData.spriteInfo != null);
        }
    }

    /// <summary>
    /// Returns the existing T on go, or adds one if none is found.
    /// </summary>
    private static T GetOrAddComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (!comp)
            comp = go.AddComponent<T>();
        return comp;
    }
}
