/*
 * Animates a camera's orthographic size from StartSize to EndSize over Duration, beginning after
 * Delay seconds of scaled time, and then disables itself. It uses its own Camera, or the battle
 * screen camera when it has none.
 */
using UnityEngine;

//摄像机远近运动
public class CameraFarNear : MonoBehaviour
{
    public float StartSize = 375;//初始摄像机大小
    public float EndSize = 375; //结束摄像机大小

    public float Delay; //摄像机跳出后的等待时间
    public float Duration = 1f; //时间长度
    public AnimationCurve Ease = AnimationCurve.Linear(0, 0, 1, 1); //动作曲线
    private float _time;

    private Camera _camera;

    void Start()
    {
        _camera = GetComponent<Camera>();
        if (_camera == null)
        {
            _camera = BattleECS.ECS.Screen.BattleCamera;
        }
    }

    void Update()
    {
        _time += Time.deltaTime;
        if (_time < Delay)
        {
            return;
        }
        if (_time > Delay + Duration)
            //提示可以判断是否关闭脚本了
        {
            _time = Delay + Duration;
            enabled = false;
        }

        // Example: Delay 0.5, Duration 1 and 1.0 s elapsed give progress 0.5 before easing.
        var timeback = (_time - Delay) / Duration;
        timeback = Ease.Evaluate(timeback);

        _camera.orthographicSize = (EndSize - StartSize) * timeback + StartSize;
    }
}
