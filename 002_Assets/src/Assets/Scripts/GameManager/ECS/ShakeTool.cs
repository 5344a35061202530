/*
 * Asks the battle screen to shake once, either at Start or DelayTime seconds later through Invoke,
 * and does nothing when there is no battle ECS or screen.
 */
using UnityEngine;

// 震屏特效
public class ShakeTool : MonoBehaviour
{
    public Transform Target;
    public float DelayTime = 0;
    public int Width = 10;
    public int Height = 10;
    public float Duration = 1f;

    void Start()
    {
        if (DelayTime > 0)
        {
            Invoke("Active", DelayTime);
        }
        else
        {
            Active();
        }
    }

    public void Active()
    {
        if (BattleECS.ECS != null && BattleECS.ECS.Screen != null)
        {
            BattleECS.ECS.Screen.OnShake(Duration, Width, Height);
        }
    }
}
