/*
 * Holds one lottery draw's config together with its isnew and haveRole flags.
 */
using UnityEngine;

/// <summary>
/// 里面的等级已经更改，仅作为下一级的配置使用
/// </summary>
public class TrumpLottery {

	public TrumpConfig config;
    public bool isnew;
    public bool haveRole;
}
