/// <summary>
/// Page view cell with no behaviour beyond its PageViewCell base.
/// </summary>
public class QuestTeamItem : PageViewCell
{

}
