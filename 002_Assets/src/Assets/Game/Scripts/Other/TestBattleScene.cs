/*
 * Serializable per-unit test settings: id, boss flag, default HP 10000, attack 10.
 */
using System;
using UnityEngine;

[Serializable]
public class TestUnitOption
{
    public int Id;
    public bool IsBoss;
    public int Hp = 10000;
    public int Attack = 10;
}
