/// <summary>
/// Holds no fields or behaviour; its constructor does nothing.
/// </summary>
public class VELDEBEXStoryModel
{
    public VELDEBEXStoryModel()
    {
    }
}
