/// <summary>
/// Table cell labelling a reward unit as its name, then " x", then its count.
/// </summary>
public class GetIcon : TableViewCell
{
	public UIText TipText;

	public void SetModel(CRUnit model)
	{
		this.TipText.text = model.GetName() + " x" + model.num;
	}
}
