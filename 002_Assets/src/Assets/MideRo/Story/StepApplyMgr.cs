/*
 * Keeps a lazily created singleton registry that maps each StepApplyPoint to a list of actions.
 * Register appends, so an action added twice runs twice, and Unregister removes one occurrence.
 * Apply runs a point's actions in registration order and does nothing for a point with none.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 流程挂接: 在某个时机 (StepApplyPoint) 执行登记的处理, 如渠道包/热更的额外步骤
/// </summary>
public class StepApplyMgr
{
    private static StepApplyMgr _instance;

    public static StepApplyMgr I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StepApplyMgr();
            }
            return _instance;
        }
    }

    private Dictionary<StepApplyPoint, List<Action>> _steps = new Dictionary<StepApplyPoint, List<Action>>();

    public void Register(StepApplyPoint point, Action action)
    {
        List<Action> list;
        if (!_steps.TryGetValue(point, out list))
        {
            list = new List<Action>();
            _steps[point] = list;
        }
        list.Add(action);
    }

    public void Unregister(StepApplyPoint point, Action action)
    {
        List<Action> list;
        if (_steps.TryGetValue(point, out list))
        {
            list.Remove(action);
        }
    }

    public void Apply(StepApplyPoint point)
    {
        List<Action> list;
        if (!_steps.TryGetValue(point, out list))
        {
            return;
        }
        // Runs over a snapshot, so an action may register or unregister during Apply without
        // breaking the loop. Such changes take effect on the next Apply.
        foreach (Action action in list.ToArray())
        {
            action();
        }
    }
}
