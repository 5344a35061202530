/*
 * Shows one entity's attack, hurt and heal totals as text and as bars. Each bar is scaled against
 * the largest value seen so far across all cells, kept in the shared static maxs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

public class BattleStatisicCell : MonoBehaviour
{
    private int[] values = new int[3];

    public RectTransform[] bars;
    public VELDEBEXText[] texts;

    public static int[] maxs = new int[] {1, 1, 1};
    public UIImage Head;

    private void Start()
    {
    }

    private BattleEntity entity;

    public void SetModel(BattleEntity entity)
    {
        this.entity = entity;

        var cfg = ConfigModel<EnemyInfoConfig>.Get(entity.Info.id);
        cfg.SetIconAsync(Head, entity.Info.star, false);

        // maxs only grows, so every cell's SetModel must run before any UpdateValues for all bars
        // to share one scale.
        if (entity.Statistics.attack > maxs[0])
            maxs[0] = entity.Statistics.attack;
        texts[0].text = entity.Statistics.attack.ToString();

        if (entity.Statistics.hurt > maxs[1])
            maxs[1] = entity.Statistics.hurt;
        texts[1].text = entity.Statistics.hurt.ToString();

        if (entity.Statistics.heal > maxs[2])
            maxs[2] = entity.Statistics.heal;
        texts[2].text = entity.Statistics.heal.ToString();
    }

    public void UpdateValues()
    {
        // Width is 400 times the value's share of the max, plus 6. For example, attack 50 with max
        // 200 gives 106, and a zero total still gives 6.
        bars[0].sizeDelta = new Vector2(400f * entity.Statistics.attack / maxs[0] + 6, 19);
        bars[1].sizeDelta = new Vector2(400f * entity.Statistics.hurt / maxs[1] + 6, 19);
        bars[2].sizeDelta = new Vector2(400f * entity.Statistics.heal / maxs[2] + 6, 19);
    }
}
