/*
 * Moves its GameObject along a chain of cubic Bézier segments placed relative to its world
 * position at Start. Each entry in Controls is a point with Left and Right handles plus a
 * Duration, which is its share of the total Duration. UpdateControlDuration can fill those shares
 * in from the point-to-point distances. Update advances time by frame until Delay plus Duration
 * has passed, then disables the component. Re-enabling it restarts from time zero.
 */
using static BattleECS;
using System;
using UnityEngine;
using System.Collections.Generic;

public class MovePath : MonoBehaviour
{
    public float Delay;
    public bool DelayHide;

    public float Duration = 1f;
    public AnimationCurve Ease = AnimationCurve.Linear(0, 0, 1, 1);

    public List<MovePathContol> Controls = new List<MovePathContol>();
    [HideInInspector]
    public Transform Target;

    [HideInInspector]
    public bool BindTarget = true;

	[HideInInspector]
	public Vector3 OrginPos;

    /// <summary>
    /// Starts at 1 because each segment runs from Controls[i-1] to Controls[i]; the list needs at
    /// least two entries.
    /// </summary>
    private int _controlIndex = 1;
    private float _time, _realTime;
    [HideInInspector]
    public bool TEST_PLAY;

    private Vector3 _scale;
    void Start()
    {
		OrginPos = transform.position;
        if (BindTarget && Target != null && Controls.Count > 1)
        {
            // Binds the final point to Target, stored as an offset from this object's own local
            // position.
            Controls[Controls.Count - 1].Control = Target.localPosition - transform.localPosition;
        }

		_scale = transform.localScale;
		// Hides the object by zero scale until Delay seconds pass, then ResetScale restores the
		// scale saved above.
		if(DelayHide && Delay > 0) {
			transform.localScale = Vector3.zero;
			Invoke("ResetScale", Delay);
		}
    }

    void OnEnable()
    {
        _time = 0;
        _controlIndex = 1;
    }

    void Update()
    {
        if (_time - Delay < Duration)
        {
            UpdateWithTime(Time.deltaTime);
            return;
        }
        enabled = false;
    }

	public void ResetScale() {
		transform.localScale =  _scale;
	}

    public void UpdateWithTime(float dt)
    {
        _time += dt;
        // Time spent inside Delay changes nothing on screen.
        if (_time < Delay) return;

        if (_time - Delay > Duration)
        {
            _time = Duration + Delay;
        }
        if (TEST_PLAY)
        {
            _realTime = _time - Delay;
        }
        else
        {
            // Ease maps linear progress to eased progress before scaling back to seconds;
            // TEST_PLAY skips the curve.
            _realTime = (Ease.Evaluate((_time - Delay) / Duration)) * Duration;
        }

        _controlIndex = 1;

        // Walks the segments, subtracting each one's time until the remainder falls inside one.
        // With Duration 1, shares [0, 0.25, 0.75] and a time of 0.5, segment 1 takes 0.25 and
        // segment 2, being last, gets t = 0.25/0.75 ≈ 0.33.
        for (int i = 1; i < Controls.Count; i++)
        {
            MovePathContol contol = Controls[i];
            // Zero-share points are skipped, so they add no time to the path.
            if (contol.Duration == 0)
            {
                continue;
            }
            _controlIndex = i;
            if (_realTime < contol.Duration * Duration || i == Controls.Count - 1)
            {
                break;
            }
            _realTime -= contol.Duration * Duration;
        }

        MovePathContol p1 = Controls[_controlIndex - 1];
        MovePathContol p2 = Controls[_controlIndex];

        float t = _realTime / (p2.Duration * Duration);
        UpdateWithControlTime(t, p1.Control + OrginPos, p1.Right + OrginPos + p1.Control, p2.Left + OrginPos + p2.Control, p2.Control + OrginPos);
    }

    public void UpdateWithControlTime(float dt, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
    {
        // Cubic Bézier in Bernstein form: dt 0 gives p1, dt 1 gives p4, and p2 and p3 only pull on
        // the curve.
        Vector3 pos = (p1 * (1 - dt) * (1 - dt) * (1 - dt) + 3 * p2 * dt * (1 - dt) * (1 - dt) + 3 * p3 * dt * dt * (1 - dt) + p4 * dt * dt * dt);
        UpdatePosition(pos);
    }

    public void UpdatePosition(Vector3 pos)
    {
        transform.position = pos;
    }

    /// <summary>
    /// For points at 0, 100 and 400 along a line, the magnitudes are 0, 100 and 300, giving shares
    /// of 0, 0.25 and 0.75. When the total length is 0, the shares of the later points stay as they
    /// were.
    /// </summary>
    public void UpdateControlDuration() {
        float len = 0;
        for (int i = 0; i < Controls.Count; i++)
        {
            MovePathContol p2 = Controls[i];
            if (i == 0)
            {
                p2.Magnitude = 0;
                p2.Duration = 0;
                continue;
            }
            MovePathContol p1 = Controls[i - 1];

            p2.Magnitude = (p2.Control - p1.Control).magnitude;
            len += p2.Magnitude;
        }
        if (len > 0)
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                Controls[i].Duration = Controls[i].Magnitude / len;
            }
        }
    }

    [Serializable]
    public class MovePathContol
    {
        public Vector3 Control;
        public Vector3 Left;
        public Vector3 Right;
        public float Magnitude;
        public float Duration;
    }
}
