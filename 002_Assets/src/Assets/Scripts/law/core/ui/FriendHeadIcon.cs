/*
 * Shows a friend's name and level, each only if its widget is assigned, then sets the head image
 * from the skin config for helpId at helpStar.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendHeadIcon : MonoBehaviour
{
    public UIImage Head;
    public UIText Name;
    public DBText Level;

    public void SetInfo(string friendName, int level, int helpId, int helpStar)
    {
        if(Name)
            Name.text = friendName;
        if(Level)
            Level.SetValues(level);
        var config = ConfigModel<SkinConfig>.Get(helpId);
        config.SetIcon(Head, helpStar);
    }
}
