/*
 * Keeps a running total of building effect values per key. Update adds to or subtracts from a
 * key's total, and Initialization empties all totals when the model is reset.
 */
using System.Collections.Generic;

/// <summary>
/// 建筑效果加成数据
/// </summary>
public class BuildingDataModel : BaseDataModel
{
    /// <summary>
    /// Maps an effect key to the sum of every value added under it, minus the values subtracted.
    /// </summary>
    private Dictionary<string, int> _buildingEffectTotal = new Dictionary<string, int>();

    internal override void Initialization()
    {
        base.Initialization();
        _buildingEffectTotal.Clear();
    }

    public void Update(string key, int effectValue, bool isAdd = true)
    {
        if (isAdd)
        {
            if (_buildingEffectTotal.ContainsKey(key))
            {
                _buildingEffectTotal[key] += effectValue;
            }
            else
            {
                _buildingEffectTotal.Add(key, effectValue);
            }
        }
        else
        {
            // Subtracting needs the key to have been added before; the dictionary indexer throws
            // for an unknown key.
            _buildingEffectTotal[key] -= effectValue;
        }
    }
}
