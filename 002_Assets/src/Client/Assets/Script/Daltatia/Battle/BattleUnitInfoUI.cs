/*
 * Shows a battle entity's portrait, element, HP bar, name and level, and keeps buff icons in step
 * with the entity's buff list. SetUnit must run first, since UpdateBuffs returns early until an
 * entity is set; UpdateBuffs is meant to be called repeatedly. Icons are cached per buff object.
 * Boss and multi-boss entities put every icon under buffParent. Other entities spread icons over
 * pages of at most four, each page a CanvasGroup in buffParents, and fade between pages when more
 * than four icons exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleUnitInfoUI : MonoBehaviour {
	public UIImage HeadIcon;
	public UIImage Element;
	public BattleUnitHp HpBar;
	public Transform buffParent;
	/// <summary>
	/// Pages of buff icons. A page gets a new icon only if every earlier page already holds four
	/// children, and extra pages are created at runtime.
	/// </summary>
	public List<CanvasGroup> buffParents;
	public UIText Name;
	public UIText Level;

	private BattleEntity _entity;
	private int _curBuffParentIndex;
	private Dictionary<Com_BuffData, UIImage> buffIcons = new Dictionary<Com_BuffData, UIImage>();
	/// <summary>
	/// Is -1 when no page change is pending. It is set during the fade and copied into
	/// _curBuffParentIndex when the next steady phase begins.
	/// </summary>
	private int _nextBuffParentIndex = -1;

	void Start() {
		if (buffParent == null) {
			return;
		}

		// Moves the base icon container up by 50 local units and registers it as the first page.
		buffParent.transform.localPosition += new Vector3(0, 50, 0);
		buffParents.Add(buffParent.GetOrAddComponent<CanvasGroup>());
	}

	/// <summary>
	/// Enemies load the portrait asynchronously by id and star. Any type ordered at or after
	/// battlecard takes both icons from TrumpConfig. Other types set only the element icon, and
	/// only when Element is assigned.
	/// </summary>
	public void SetUnit(BattleEntity entity) {
		_entity = entity;
        //设置头像
        if (entity.Type.type == Com_TypeData.Com_EntityType.enemy) {
            ConfigModel<EnemyInfoConfig>.Get(entity.Info.id).SetIconAsync(HeadIcon, entity.Info.star);
        }
        else if(entity.Type.type >= Com_TypeData.Com_EntityType.battlecard)
        {
            HeadIcon.spriteInfo = ConfigModel<TrumpConfig>.Get(entity.Info.id).GetIcon();
            Element.spriteInfo = ConfigModel<TrumpConfig>.Get(entity.Info.id).GetElementIcon();
        }
        else if(Element != null)
        {
            Element.spriteInfo= ConfigModel<EnemyInfoConfig>.Get(entity.Info.id).GetElementIcon();
        }
        
        HeadIcon.SetNativeSize();

		HpBar.InitUnit(entity.Unit);
		HpBar.Entity = entity;
		if (Name != null) {
			Name.text = entity.Info.name;
		}

		if (Level != null) {
			Level.text = "Lv." + entity.Info.level;
		}
	}

	public void UpdateBuffs() {
		if (!gameObject.activeSelf || _entity == null) {
			return;
		}

		List<Com_BuffData> removeBuffs = new List<Com_BuffData>();
		foreach (var kvp in buffIcons) {
			// An icon is dropped when its buff has left the entity's list or has less than 0.02
			// time left. Entries whose image is already destroyed are not collected.
			if (!_entity.Buffs.Contains(kvp.Key) || kvp.Key.time < 0.02) {
				if (kvp.Value != null) {
					removeBuffs.Add(kvp.Key);
				}
			}
		}

		bool needRearrange = false;
		foreach (var rb in removeBuffs) {
			GameObject.Destroy(buffIcons[rb].gameObject);
			Utils.Log("移除BUFF ICON " + rb.buff_id);
			buffIcons.Remove(rb);
			needRearrange = true;
		}

		// 重新进行图标布局
		if (_entity.Type.type != Com_TypeData.Com_EntityType.multyboss && _entity.Type.type != Com_TypeData.Com_EntityType.boss) {
			// Compacts pages from the last one down to index 1. Each child moves to the earliest
			// earlier page with fewer than four children, so gaps left by removed icons are filled
			// from later pages.
			for (int oldIndex = buffParents.Count - 1; oldIndex > 0; oldIndex--) {
				var oldParent = buffParents[oldIndex];
				for (int childIndex = oldParent.transform.childCount - 1; childIndex >= 0 ; childIndex--) {
					var child = oldParent.transform.GetChild(childIndex);

					for (int i = 0; i < oldIndex; i++) {
						if (buffParents[i].transform.childCount < 4) {
							Utils.Log("转移 BUFF ICON");
							child.SetParent(buffParents[i].transform);
							break;
						}
					}
				}
			}

		}


        for (int i = 0; i < _entity.Buffs.Count; i++) {
			Com_BuffData buff = _entity.Buffs[i];
			// Sub-skill buffs never get an icon.
			if (buff.issubskill)
				continue;
			if (!buffIcons.ContainsKey(buff)) {
				Utils.Log("添加BUFF ICON " + buff.buff_id);
				GameObject buffIcon = new GameObject();
				var rect = buffIcon.AddComponent<RectTransform>();
				if (_entity.Type.type == Com_TypeData.Com_EntityType.multyboss || _entity.Type.type == Com_TypeData.Com_EntityType.boss) {
					buffIcon.transform.SetParent(buffParent);
				} else {
					Transform p = null;
					for (int j = 0; j < buffParents.Count; j++) {
						if (buffParents[j].transform.childCount < 4) {
							p = buffParents[j].transform;
							break;
						}
					}


					// When every page is full, a new page is made as a sibling of buffParent at
					// the same position and scale, laid out vertically, and appended to
					// buffParents.
					if (p == null) {
						GameObject newBuffParent = new GameObject();
						newBuffParent.transform.SetParent(buffParent.parent);
						newBuffParent.transform.localPosition = buffParent.localPosition;
						newBuffParent.transform.localScale = buffParent.localScale;
						newBuffParent.GetOrAddComponent<RectTransform>().sizeDelta = Vector2.zero;
						var vlayout = newBuffParent.AddComponent<VerticalLayoutGroup>();
						vlayout.childAlignment = TextAnchor.UpperLeft;
						vlayout.childControlWidth = false;
						vlayout.childControlHeight = false;
						vlayout.childForceExpandWidth = true;
						vlayout.childForceExpandHeight = true;
						vlayout.spacing = 0f;
						buffParents.Add(newBuffParent.GetOrAddComponent<CanvasGroup>());

						p = newBuffParent.transform;
					}

					buffIcon.transform.SetParent(p);
				}

				buffIcon.transform.localPosition = new Vector3(buffIcon.transform.localPosition.x, buffIcon.transform.localPosition.y, 0);
				var img = buffIcon.AddComponent<UIImage>();
				// Starts at zero size so nothing shows before the sprite loads. The handler then
				// sizes the image to its sprite.
				img.rectTransform.sizeDelta = Vector2.zero;
				img.SpriteLoadedHandler = delegate() {
					img.SetNativeSize();
				};
				img.spriteInfo = ConfigModel<SkillEffectConfig>.Get(buff.buff_id).GetIcon();
				buffIcons[buff] = img;
			}

		}

		if (_entity.Type.type == Com_TypeData.Com_EntityType.multyboss || _entity.Type.type == Com_TypeData.Com_EntityType.boss) {
			return;
		}

		// Four or fewer icons fit on one page, so every page is shown and the paging state resets.
		if (buffIcons.Count <= 4) {
			for (int i = 0; i < buffParents.Count; i++) {
				buffParents[i].alpha = 1f;
			}
			_curBuffParentIndex = 0;
			_nextBuffParentIndex = -1;
		} else {
			// BUFF图标轮播
			var curTime = (int)(Time.time * 1000);
			// Each 1500 ms cycle holds the current page for 1000 ms, then cross-fades for 500 ms.
			// For example, Time.time 4.25 s gives 4250 % 1500 = 1250, so v = 0.5 and both pages
			// show at alpha 0.5.
			var mod = curTime % 1500;
			if (mod < 1000) {
				if (_nextBuffParentIndex >= 0) {
					_curBuffParentIndex = _nextBuffParentIndex;
					_nextBuffParentIndex = -1;
				}
				for (int i = 0; i < buffParents.Count; i++) {
					if (i == _curBuffParentIndex) {
						buffParents[i].alpha = 1f;
					} else {
						buffParents[i].alpha = 0;
					}
				}
			} else {
				// For example, 9 icons give ceil(2.25) = 3 pages, so the next index wraps from 2
				// back to 0.
				int maxPage = Mathf.CeilToInt(buffIcons.Count / 4f);

				_nextBuffParentIndex = _curBuffParentIndex + 1;
				if (_nextBuffParentIndex >= maxPage) {
					_nextBuffParentIndex = 0;
				}
		         
				var v = (mod - 1000) / 500f;
				for (int i = 0; i < buffParents.Count; i++) {
					if (i == _curBuffParentIndex) {
						buffParents[i].alpha = 1 - v;
					} else if (i == _nextBuffParentIndex) {
						buffParents[i].alpha = v;
					} else {
						buffParents[i].alpha = 0;
					}
				}
			}
		}
	}
}
