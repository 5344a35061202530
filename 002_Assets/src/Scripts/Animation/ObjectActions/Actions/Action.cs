/*
 * Base for timed tweens: a subclass captures its starting state in OnStart and applies a progress
 * value in OnUpdate. Unity calls Start, which runs OnStart at once or after Delay. Each frame
 * Update adds scaled or unscaled time, maps elapsed/Duration through Ease and hands the result to
 * OnUpdate. On the finishing frame the component disables itself, raises OnFinished and then,
 * depending on ReleaseType, destroys itself or its GameObject.
 */
using System;
using UnityEngine;

namespace Anim
{
    /// <summary>
    /// Says what ExecUpdate destroys after finishing: nothing, the action component, or the whole
    /// GameObject.
    /// </summary>
    public enum ReleaseType
    {

        None,
        ReleaseAction,
        ReleaseObject,
    }

    /// <summary>
    /// 所有动作的基类
    /// </summary>
    public class Action : MonoBehaviour
    {
        public ReleaseType ReleaseType; //完成后释放类型
        public bool IgnoreTimeScale; //忽略世界缩放
        public bool IsHideAtDelay; //是否时间时隐藏对象
        public float Delay; //禁用时间
        public float Duration = 1.0f; //完成时间
        public AnimationCurve Ease = AnimationCurve.Linear(0, 0, 1, 1); //动作曲线,动作执行进度耗时百分比
        public FinishedCallback OnFinished = new FinishedCallback(); //完成回调函数
        public DisableCallback OnDisabled = new DisableCallback(); //禁用回调函数
        private float _realDuration; //截至目前已耗时
        private float _duration; //当前完成进度
        private bool _started; //是否开始计时

        /// <summary>
        /// 获取一个动作对象
        /// </summary>
        public static T AddAction<T>(Component com) where T : Action
        {
            return AddAction<T>(com.gameObject);
        }
        /// <summary>
        /// 返回一个动作对象
        /// </summary>
        public static T AddAction<T>(GameObject obj) where T : Action
        {
            return obj.AddComponent<T>();
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        public void Start()
        {
            _started = true;
            if (Delay > 0)
            {
                // Disabling stops Update during the delay and raises OnDisabled. CancelInvoke
                // drops any start already queued, so only one OnStart is pending.
                enabled = false;
                CancelInvoke();
                Invoke("OnStart", Delay);
            }
            else
            {
                OnStart();
            }
        }

        /// <summary>
        /// 重播计时
        /// </summary>
        public void Replay()
        {
            if (_started)
            {
                if (Delay > 0)
                {
                    //如果设置了延长时间，就在计时完成后继续初始化
                    enabled = false;
                    CancelInvoke();
                    // Replay goes through Init, not OnStart, so start values captured by
                    // subclasses are kept; a MoveTo replays from its original start, and a MoveBy
                    // does not add its offset again.
                    Invoke("Init", Delay);
                }
                else
                {
                    enabled = true;
                    Init();
                }
            }
            else
            {
                // Not started yet: enabling lets Unity call Start, which performs the first
                // OnStart.
                enabled = true;
            }
        }

        private void Init()
        {
            enabled = true;
            _realDuration = 0;
        }

        //开始计时
        public virtual void OnStart()
        {
            Init();
        }

        //内部用于触发禁用事件
        private void OnDisable()
        {
            OnDisabled.Invoke();
        }

        //计时检测
        private void Update()
        {
            //如果没有enabled,则暂停Action的执行
            if (enabled)
            {
                ExecUpdate(IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        //计时检测
        private void ExecUpdate(float deltaTime)
        {
            _realDuration += deltaTime;
            bool isFinish = false;

            //判断是否完成动作
            if (_realDuration >= Duration)
            {
                _realDuration = Duration;
                isFinish = true;
            }

            // Example: Duration 0.5 with 0.2 s elapsed gives 0.4, which the default linear curve
            // returns unchanged.
            _duration = Ease.Evaluate(_realDuration / Duration);
            // The last value is applied before the finish handling, so OnFinished listeners see
            // the end state.
            OnUpdate(_duration);

            //如果完成动作
            if (isFinish)
            {
                // Disabling calls OnDisable, so OnDisabled fires before OnFinished.
                enabled = false;
                OnFinished.Invoke();

                switch (ReleaseType)
                {
                    case ReleaseType.None:
                        break;
                    case ReleaseType.ReleaseAction:
                        Destroy(this);
                        break;
                    case ReleaseType.ReleaseObject:
                        Destroy(gameObject);
                        break;
                    default:
                        break;

                }
            }
        }

        protected virtual void OnUpdate(float dt)
        {
        }
    }
}
