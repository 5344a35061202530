/// <summary>
/// 回复列表状态
/// </summary>
using UnityEngine;

/// <summary>
/// Animation state for the reply panel's height. ResetData starts a transition, UpdateSize advances
/// it each frame, and the owner acts once it reports that the time has run out.
/// </summary>
public class RepliedListState
{
    /// <summary>
    /// Fixed x of the panel size; only y animates.
    /// </summary>
    public float Width;
    public ChatBoardModel model;
    /// <summary>
    /// Nonzero while a board's panel is tracked; CanUpdate needs it to be above 0.
    /// </summary>
    public int message_id = 0;      //正在回复的留言
    public float Duration = 0.3f;
    /// <summary>
    /// Row index of the tracked board in the board grid.
    /// </summary>
    public int Index;

    /// <summary>
    /// Panel whose sizeDelta is written, and only while its GameObject is active.
    /// </summary>
    public RectTransform RectView;
    public MessageExtensionState curstate
    {
        get; 
        private set;
    }
    public MessageExtensionState nextState
    {
        get; 
        private set;
    }
    /// <summary>
    /// Counts down from Duration; -1 marks a state with no animation running.
    /// </summary>
    private float _restTime;                    //剩余的时间
    /// <summary>
    /// Equal to 1 / Duration, so _restTime * _aniScale goes from 1 to 0. With Duration 0.3, it is
    /// 0.5 after 0.15 s.
    /// </summary>
    private float _aniScale;

    private Vector2 _currentSize = Vector2.zero;            //当前的尺寸
    private Vector2 _endSize;                   //重置的时候的尺寸

    /// <summary>
    /// 设置为默认的关闭
    /// </summary>
    public void SetDefault()
    {
        // Collapses instantly to zero height with no timer, so CanUpdate stays false until
        // ResetData runs for a tracked board.
        _currentSize.x = Width;
        _currentSize.y = 0;

        _restTime = -1;
        curstate = MessageExtensionState.None;
        nextState = MessageExtensionState.None;
        message_id = 0;
        model = null;
    }

    /// <summary>
    /// 数据会重置
    /// </summary>
    /// <param name="height"></param>
    public void ResetData(float height, MessageExtensionState cur, MessageExtensionState next)
    {
        // Every reset restarts the full duration, even when the panel is partway through another
        // transition.
        _restTime = Duration;
        _aniScale = 1.0f / Duration;

        curstate = cur;
        nextState = next;

        switch (curstate)
        {
            // Starting from closed drops the height to 0. The other states keep the present size,
            // so the next transition starts from where the panel is.
            case MessageExtensionState.None:
                _currentSize.x = Width;
                _currentSize.y = 0;
                break;
            case MessageExtensionState.Extending:
                break;
            case MessageExtensionState.Ending:
                break;
            case MessageExtensionState.Folding:
                break;
        }

        switch (nextState)
        {
            case MessageExtensionState.None:
                _endSize.x = Width;
                _endSize.y = 0;
                nextState = MessageExtensionState.None;
                break;
            case MessageExtensionState.Extending:
                // Extending or Folding given as a target is turned into None.
                nextState = MessageExtensionState.None;
                break;
            case MessageExtensionState.Ending:
                _endSize.x = Width;
                _endSize.y = height;
                // Target height 0 from height 0 skips the animation: the timer is set to -1 and
                // the state jumps straight to Ending.
                if(height <= 0 && _currentSize.y <= 0)
                {
                    _restTime = -1.0f;
                    curstate = MessageExtensionState.Ending;
                }
                else
                {
                    curstate = MessageExtensionState.Extending;
                }

                // nextState records where the transition started: Ending means it began from
                // closed, and None means it replaced one that was already open or opening.
                if(cur == MessageExtensionState.Extending)
                {
                    nextState = MessageExtensionState.None;
                }
                else
                {
                    nextState = MessageExtensionState.Ending;
                }
                break;
            case MessageExtensionState.Folding:
                nextState = MessageExtensionState.None;
                break;
        }

        if (RectView.gameObject.activeSelf)
        {
            RectView.sizeDelta = _currentSize;
        }
    }

    /// <summary>
    /// 计算并更新尺寸
    /// </summary>
    /// <returns>true:继续会更新</returns>
    public bool UpdateSize()
    {
        _restTime -= Time.deltaTime;
        switch (curstate)
        {
            case MessageExtensionState.None:
                break;
            case MessageExtensionState.Extending:
                if (_restTime <= 0)
                {
                    _currentSize = _endSize;
                    curstate = MessageExtensionState.Ending;
                }
                else
                {
                    // Lerps from the present size, which changes every frame, toward the target
                    // with a growing factor. The panel eases in and snaps to the target when the
                    // time is up.
                    _currentSize = Vector2.Lerp(_currentSize, _endSize, 1 - _restTime * _aniScale);
                }
                break;
            case MessageExtensionState.Ending:
                break;
            case MessageExtensionState.Folding:
                if (_restTime <= 0)
                {
                    _currentSize.y = 0;
                    curstate = MessageExtensionState.None;
                }
                else
                {
                    // Moves the present size toward _endSize by the remaining fraction. After
                    // HideRepliedList _endSize is (Width, 0), so the height shrinks toward 0 and
                    // is set to exactly 0 at the end.
                    _currentSize = Vector2.Lerp(_endSize, _currentSize, _restTime * _aniScale);
                }
                break;
        }

        if (RectView.gameObject.activeSelf)
        {
            RectView.sizeDelta = _currentSize;
        }
        // Returns false on the frame the timer runs out, which is when the owner handles the
        // finished transition.
        return _restTime > 0;
    }

    public Vector2 GetCurrentSize()
    {
        return _currentSize;
    }

    public bool CanUpdate()
    {
        return message_id > 0 && _restTime > 0;
    }
    
    public float GetProcess()
    {
        // Remaining fraction of the transition, 1 at the start; it can go below 0 on the last
        // frame.
        return _restTime * _aniScale;
    }
}
