/*
 * Time-based animations on GameObjects. run starts an action: one with time zero finishes at once,
 * and others wait in WaitAddActions until the next UpdateActions moves them into AllActions.
 * UpdateActions measures wall-clock time, scales it by Time.timeScale, gives each action a
 * progress fraction from 0 to 1, and retires finished ones through WaitRemoveActions, so the set
 * is never changed while it is being enumerated. ActSequence chains several actions one after
 * another inside a single action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AVG
{
    public class Action
    {
        public enum EaseType
        {
            EaseNone = 0,
            EaseIn = 1,
            EaseOut = 2,
            EaseInOut = 3,
        }

        #region 动作系统
        /// <summary>
        /// The collections and lastTime are static, so all actions share one clock and one queue.
        /// </summary>
        static HashSet<Action> AllActions = new HashSet<Action>();
        static List<Action> WaitRemoveActions = new List<Action>();
        static List<Action> WaitAddActions = new List<Action>();
        static long lastTime = 0;

        public GameObject target;
        public double time = 0;
        /// <summary>
        /// Seconds elapsed, clamped to time; the fraction passed to update is progressTime / time.
        /// </summary>
        public double progressTime = 0;

        /// <summary>
        /// Exponent applied to the progress fraction. 1 is linear, while 2 turns the half-way point
        /// into 0.25, so the action starts slowly.
        /// </summary>
        public float easeAccel = 1.0f;

        /// <summary>
        /// A looping action restarts at zero after each update, so it never ends or calls onEnd.
        /// </summary>
        public bool loop;
        public ActCallBack onEnd;

        public virtual void update(double dt) { }
        public virtual void onStart() { }
        /// <summary>
        /// Jumps to the end state and fires onEnd. The final update is skipped when no target is
        /// set.
        /// </summary>
        public virtual void skipToFinished()
        {
            if (target != null)
                update(1);
            if (onEnd != null)
                onEnd();
        }

        /// <summary>
        /// Starts the action on o. lastTime is shared, so the next UpdateActions measures from this
        /// call for every running action. A zero duration applies the end state and onEnd at once
        /// and is never queued.
        /// </summary>
        public virtual void run(GameObject o = null)
        {
            lastTime = DateTime.Now.Ticks;
            progressTime = 0f;

            target = o;

            onStart();

            if (time == 0)
            {
                update(1);
                if (onEnd != null)
                    onEnd();
            }
            else
            {
                WaitAddActions.Add(this);
            }
        }

        /// <summary>
        /// A null target clears the running set at once without calling onEnd. Otherwise the
        /// matching actions are queued for removal, which takes effect at the next UpdateActions.
        /// </summary>
        static public void StopAllActions(GameObject o)
        {
            if (o == null)
            {
                AllActions.Clear();
                return;
            }

            foreach (Action action in AllActions)
            {
                if (action.target == o)
                {
                    WaitRemoveActions.Add(action);
                }
            }
        }

        /// <summary>
        /// Finishes the matching actions at once, calling each one's onEnd, and removes them; null
        /// finishes all running actions.
        /// </summary>
        static public void SkipToFinished(GameObject o)
        {
            if (o == null)
            {
                foreach (Action action in AllActions)
                {
                    action.skipToFinished();
                }
                AllActions.Clear();
                return;
            }
            else
            {
                foreach (Action action in AllActions)
                {
                    if (action.target == o)
                    {
                        action.skipToFinished();
                        WaitRemoveActions.Add(action);
                    }
                }
            }
        }


        /// <summary>
        /// De Casteljau evaluation: each pass interpolates between neighbouring control points at
        /// dt, leaving one point fewer, until two remain. With points A, B and C and dt 0.5, the
        /// midpoints of AB and BC are interpolated to give the curve's midpoint.
        /// </summary>
        public static Vector3 Bezier(float dt, List<Vector3> list)
        {
            if (list.Count == 2)
            {
                return Vector3.Lerp(list[0], list[1], dt);
            }

            List<Vector3> newList = new List<Vector3>();
            for (int i = 0, c = list.Count - 1; i < c; i++)
            {
                newList.Add(Vector3.Lerp(list[i], list[i + 1], dt));
            }

            return Bezier(dt, newList);
        }

        //锁定动作时间 防止场景切换导致时间暂停
        public static void LockTime()
        {
            UI.Stage.StartCoroutine(OnLockTime());
        }

        /// <summary>
        /// Waits until the end of the frame, then resets lastTime, so time spent during that frame
        /// does not reach the actions as one large dt.
        /// </summary>
        static IEnumerator OnLockTime()
        {
            yield return new WaitForEndOfFrame();
            lastTime = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Advances every running action and is meant to be called once per frame. Pending removals
        /// and additions are applied first. dt is the wall-clock time since the last call
        /// multiplied by Time.timeScale, and actions that finish are queued and removed at the end.
        /// </summary>
        public static void UpdateActions()
        {
            if (AllActions.Count == 0 && WaitAddActions.Count == 0)
            {
                return;
            }

            // lastTime starts at zero, so the first update starts the clock and yields a dt of
            // about zero.
            if (lastTime == 0)
            {
                lastTime = DateTime.Now.Ticks;
            }

            RealRemoveActions();
            RealAddActions();

            long curTime = DateTime.Now.Ticks;
            double dt = new TimeSpan(curTime - lastTime).TotalSeconds;
            dt *= Time.timeScale;
            lastTime = curTime;

            foreach (Action action in AllActions)
            {
                // A target destroyed or cleared while running is dropped without calling onEnd.
                if (action.target == null)
                {
                    Utils.LogWarning(action.GetType().ToString() + "的对象提前释放了");
                    WaitRemoveActions.Add(action);
                    continue;
                }

                action.progressTime += dt;
                if (action.progressTime > action.time)
                {
                    action.progressTime = action.time;
                }

                // Example: time 2 s, progress 1 s and easeAccel 2 give 0.5 squared, which is 0.25.
                double dtp = action.progressTime / action.time;
                dtp = Math.Pow(dtp, action.easeAccel);

                action.update(dtp);

                if (action.loop)
                {
                    action.progressTime = 0;
                }

                if (action.progressTime >= action.time)
                {
                    if (action.onEnd != null)
                    {
                        action.onEnd();
                    }
                    WaitRemoveActions.Add(action);
                }
            }

            RealRemoveActions();
        }


        static void RealRemoveActions()
        {
            foreach (Action action in WaitRemoveActions)
            {
                AllActions.Remove(action);
            }
            WaitRemoveActions.Clear();
        }

        static void RealAddActions()
        {
            foreach (Action action in WaitAddActions)
            {
                AllActions.Add(action);
            }
            WaitAddActions.Clear();
        }
        #endregion
    }

    /// <summary>
    /// Runs its actions one after another as a single action whose time is their total; each child
    /// is removed as it finishes.
    /// </summary>
    public class ActSequence : Action
    {
        /// <summary>
        /// Sum of the durations of the children already finished. It is subtracted from the total
        /// elapsed time to give the current child's own progress.
        /// </summary>
        double _unusedActionTime = 0;

        LinkedList<Action> _list = new LinkedList<Action>();

        public void addAction(Action act)
        {
            _list.AddLast(act);
        }

        public void addActions(params Action[] act)
        {
            foreach (Action a in act)
            {
                _list.AddLast(a);
            }
        }

        /// <summary>
        /// Finishes each remaining child in order, then the sequence itself.
        /// </summary>
        public override void skipToFinished()
        {
            foreach (Action a in _list)
            {
                a.skipToFinished();
            }

            _list.Clear();

            base.skipToFinished();
        }

        /// <summary>
        /// Computes the total duration, resets each child and gives it this sequence's target, then
        /// starts only the first child. Each later child starts when the one before it finishes.
        /// </summary>
        public override void onStart()
        {
            time = 0;
            foreach (Action a in _list)
            {
                time += a.time;
                a.progressTime = 0;
                a.target = target;
            }

            if (_list.Count > 0)
            {
                _list.First.Value.onStart();
            }
        }

        /// <summary>
        /// dt is the sequence's own fraction, so time * dt is the total seconds elapsed. Example:
        /// children of 1 s and 2 s make 3 s, and at dt 0.5 the elapsed time is 1.5. The first child
        /// clamps to 1 s, finishes and is removed; the second then gets 1.5 - 1 = 0.5 s, which is
        /// update(0.25). The loop lets several short children finish within one frame.
        /// </summary>
        public override void update(double dt)
        {
            while (_list.Count > 0)
            {
                Action act = _list.First.Value;
                act.progressTime = time * dt - _unusedActionTime;

                if (act.progressTime > act.time)
                {
                    act.progressTime = act.time;
                }
                // A zero-length child is applied in full at once and then removed.
                if (act.time == 0)
                {
                    act.update(1);
                }
                else
                {
                    act.update(act.progressTime / act.time);
                }

                if (act.progressTime >= act.time)
                {
                    if (_list.First.Value.onEnd != null)
                    {
                        _list.First.Value.onEnd();
                    }
                    _unusedActionTime += act.time;
                    _list.RemoveFirst();

                    if (_list.Count > 0)
                    {
                        _list.First.Value.onStart();
                    }
                }
                else
                {
                    break;
                }
            }
        }
    }
}
