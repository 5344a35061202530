/// <summary>
/// Holds one map tile's floor and road ids plus four road-neighbour flags, which direction packs as
/// four 0/1 digits. For example, flags true,false,true,true read back as 1011, and setting 1011
/// restores those flags.
/// </summary>
public class TileExtra
{
    public int floor_id;
    public int road_id;

    public bool[] roadAround = new bool[4];

    public int direction
    {
        get { return ((roadAround[0] ? 1 : 0) * 1000 + (roadAround[1] ? 1 : 0) * 100 + (roadAround[2] ? 1 : 0) * 10 + (roadAround[3] ? 1 : 0)); }
        set
        {
            roadAround[0] = (value / 1000) == 1;
            roadAround[1] = ((value % 1000) / 100) == 1;
            roadAround[2] = ((value % 100) / 10) == 1;
            roadAround[3] = (value % 10) == 1;
        }
    }
}
