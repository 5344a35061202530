/// <summary>
/// Data holder with a single integer key and no logic.
/// </summary>
public class Com_KeyData
{
    public int key;
}
