/*
 * Coroutine wait that holds while the animator's base-layer state has normalizedTime below 1, and
 * stops at once if the animator is null or not active and enabled.
 */
using UnityEngine;

/// <summary>
/// 等待动画机当前动作播放完
/// </summary>
public class WaitForAnimator : CustomYieldInstruction
{
    private Animator _animator;

    public WaitForAnimator(Animator animator)
    {
        _animator = animator;
    }

    public override bool keepWaiting
    {
        get
        {
            return _animator != null && _animator.isActiveAndEnabled && _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
        }
    }
}
