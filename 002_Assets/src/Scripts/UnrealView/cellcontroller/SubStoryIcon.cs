/*
 * One story in a group: activates itself, shows the name, shows the lock mark when the story is
 * Locked or its config cannot be entered, and shows the done mark when it is Done.
 */
using UnityEngine;

// 剧情组中的单个剧情
public class SubStoryIcon : MonoBehaviour
{
    public UIText StoryName;
    public GameObject LockGo;
    public GameObject DoneGo;

    private StoryModel m_Model;

    public StoryModel Model
    {
        get { return m_Model; }
    }

    public void SetModel(StoryModel model)
    {
        m_Model = model;
        gameObject.SetActiveEx(true);
        StoryName.text = model.Config.get_name();
        // A story can show as locked even when its state is not Locked, if its entry conditions
        // fail.
        LockGo.SetActiveEx(model.State == StoryState.Locked || !model.Config.CanEnter());
        DoneGo.SetActiveEx(model.State == StoryState.Done);
    }
}
