/// <summary>
/// One loading tip row: an id and its description text.
/// </summary>
public class LoadingtipsConfig : ConfigModel<LoadingtipsConfig>
{

	public int id;
	public string des;

}
