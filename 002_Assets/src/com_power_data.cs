using UnityEngine;

public class Com_PowerData
{
    /// <summary>
    /// とっくん武器パワー量
    /// </summary>
    public int power;

    /// <summary>
    /// とっくん武器パワー最大量
    /// </summary>
    public int power_max;
}
