/*
 * Animates its transform's local position, local scale and world rotation between start and end
 * values along curves. Each of the three channels has its own enable flag, duration, curve and
 * play mode, and LateUpdate advances them independently each frame. Awake turns each duration into
 * a reciprocal time scale that maps elapsed time to curve input, so a duration changed after Awake
 * no longer matches that scale.
 */
using UnityEngine;
/// <summary>
/// 变换类型
/// </summary>
public enum TransAniType
{
    /// <summary>
    /// Plays once, holds the end value and clears the channel's enable flag.
    /// </summary>
    Once,
    /// <summary>
    /// Time runs between -Duration and +Duration and the curve reads its absolute value, so the
    /// value goes back and forth.
    /// </summary>
    PingPong,
    /// <summary>
    /// Restarts from the start value after each Duration.
    /// </summary>
    Loop
}
public class TransTool : MonoBehaviour
{
    //ScaleTool
    public Vector3 StartScale = Vector3.one;
    public Vector3 EndScale = Vector3.one;
    public float ScaleDuration = 1.0f;
    public AnimationCurve ScaleCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    /// <summary>
    /// Elapsed time in the current cycle; negative during the return half of PingPong.
    /// </summary>
    private float ScaleRestTime = 0.0f;
    /// <summary>
    /// 1 / ScaleDuration, set in Awake; multiplies elapsed time to give a curve input of 0..1.
    /// </summary>
    private float ScaleTimeScale;
    public bool IsScale = false;
    public TransAniType ScaleAniType;
    private float _scaleLerp = 0.0f;

    //position
    public Vector3 StartPosition = Vector3.zero;
    public Vector3 EndPosition = Vector3.zero;
    public float TranslateDuration = 1.0f;
    public AnimationCurve TransCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public bool IsTranslate = false;
    public TransAniType TranslateAniType;
    private float TranslateRestTime = 0.0f;
    private float TranslateTimeScale;
    private float _transLerp = 0.0f;

    //Rotation
    public Vector3 StartRotation = Vector3.zero;
    public Vector3 EndRotation = Vector3.zero;
    public float RotationDuration = 1.0f;
    public AnimationCurve RotationCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public bool IsRotate = false;
    public TransAniType RotationAniType;
    private float RotationRestTime = 0.0f;
    private float RotationTimeScale;
    private float _rotationLerp = 0.0f;

    private Vector3 _currentPosition = Vector3.zero;

    private Vector3 _currentScale = Vector3.one;
    private Vector3 _currentRotation = Vector3.zero;

    private Transform _trans;
    private void Awake()
    {
        // A zero duration would divide by zero below, so it is replaced by 0.01 seconds.
        if (TranslateDuration == 0.0f)
            TranslateDuration = 0.01f;

        TranslateTimeScale = 1.0f / TranslateDuration;

        if (ScaleDuration == 0.0f)
            ScaleDuration = 0.01f;

        ScaleTimeScale = 1.0f / ScaleDuration;

        if (RotationDuration == 0.0f)
            RotationDuration = 0.01f;

        RotationTimeScale = 1.0f / RotationDuration;

        // Cached once; every update writes to this transform.
        this._trans = transform;
    }

    /// <summary>
    /// Position, then scale, then rotation; each writes a separate transform property.
    /// </summary>
    void LateUpdate()
    {
        UpdateTrans();
        UpdateScale();
        UpdateRotation();
    }

    private void UpdateTrans()
    {
        if (!IsTranslate) return;

        switch (TranslateAniType)
        {
            case TransAniType.Once:
                TranslateRestTime += Time.deltaTime;

                // On overshoot the time is clamped, so the final frame lands exactly on the
                // curve's end.
                if (TranslateRestTime > TranslateDuration)
                {
                    IsTranslate = false;
                    TranslateRestTime = TranslateDuration;
                }

                break;
            case TransAniType.PingPong:

                TranslateRestTime += Time.deltaTime;

                if ((TranslateRestTime) > TranslateDuration)
                {
                    // Example with Duration 1: at time 1.02 it jumps to -0.98, so the absolute
                    // value 0.98 heads back toward the start, then climbs again after passing 0.
                    TranslateRestTime -= TranslateDuration * 2.0f;
                }

                break;
            case TransAniType.Loop:

                TranslateRestTime += Time.deltaTime;

                if (TranslateRestTime > TranslateDuration)
                {
                    // Subtracting rather than zeroing keeps the leftover time, e.g. 1.05 with
                    // Duration 1 becomes 0.05.
                    TranslateRestTime -= TranslateDuration;
                }
                break;

            default:
                break;
        }

        // The curve input is the absolute time times the time scale, e.g. 0.5 s into a 2 s
        // duration gives 0.25.
        _transLerp = TransCurve.Evaluate(Mathf.Abs(TranslateRestTime) * TranslateTimeScale);

        _currentPosition = Vector3.Lerp(StartPosition, EndPosition, _transLerp);

        _trans.localPosition = _currentPosition;
    }

    private void UpdateScale()
    {
        if (!IsScale) return;

        // Same stepping as UpdateTrans, applied to the scale fields.
        switch (ScaleAniType)
        {
            case TransAniType.Once:
                ScaleRestTime += Time.deltaTime;

                if (ScaleRestTime > ScaleDuration)
                {
                    IsScale = false;
                    ScaleRestTime = ScaleDuration;
                }
                break;
            case TransAniType.PingPong:

                ScaleRestTime += Time.deltaTime;

                if ((ScaleRestTime) > ScaleDuration)
                {
                    ScaleRestTime -= ScaleDuration * 2.0f;
                }

                break;
            case TransAniType.Loop:

                ScaleRestTime += Time.deltaTime;

                if (ScaleRestTime > ScaleDuration)
                {
                    ScaleRestTime -= ScaleDuration;
                }
                break;

            default:
                break;
        }

        _scaleLerp = ScaleCurve.Evaluate(Mathf.Abs(ScaleRestTime) * ScaleTimeScale);

        _currentScale = Vector3.Lerp(StartScale, EndScale, _scaleLerp);


        _trans.localScale = _currentScale;

    }

    private void UpdateRotation()
    {
        if (!IsRotate) return;

        switch (RotationAniType)
        {
            case TransAniType.Once:
                RotationRestTime += Time.deltaTime;

                if (RotationRestTime > RotationDuration)
                {
                    IsRotate = false;
                    RotationRestTime = RotationDuration;
                }
                break;
            case TransAniType.PingPong:

                RotationRestTime += Time.deltaTime;

                if ((RotationRestTime) > RotationDuration)
                {
                    RotationRestTime -= RotationDuration * 2.0f;
                }

                break;
            case TransAniType.Loop:

                RotationRestTime += Time.deltaTime;

                if (RotationRestTime > RotationDuration)
                {
                    RotationRestTime -= RotationDuration;
                }
                break;

            default:
                break;
        }

        _rotationLerp = RotationCurve.Evaluate(Mathf.Abs(RotationRestTime) * RotationTimeScale);

        _currentRotation = Vector3.Lerp(StartRotation, EndRotation, _rotationLerp);


        // Unlike position and scale, rotation is written in world space from Euler angles lerped
        // component by component.
        _trans.rotation = Quaternion.Euler(_currentRotation);

    }
}
