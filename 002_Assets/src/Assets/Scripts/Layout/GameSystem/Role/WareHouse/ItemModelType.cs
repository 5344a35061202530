/// <summary>
/// 仓库道具页签（页签下标 + 1）
/// </summary>
public enum ItemModelType
{
	Others = 1,
	Cost,
	Evo,
	Weapon,
	Food,
}
