/*
 * Queues IAutoShow entries and creates them a few at a time. Each frame creates up to two from the
 * front, then at once creates any remaining entry whose CheckBounds returns true. The manager
 * disables itself when it finds the queue empty, and Add enables it again. AutoShow separately
 * offers a screen-bounds test and a one-shot activation that fires OnActived.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AutoShowManager : MonoBehaviour
{

    public LinkedList<IAutoShow> Stacks = new LinkedList<IAutoShow>();

    public void Update()
    {
        if (Stacks.Count > 0)
        {
            int n = 0;
            while (true)
            {
                if (Stacks.Count == 0)
                {
                    enabled = false;
                    break;
                }
                IAutoShow ias = Stacks.First.Value;
                // Null entries are dropped without counting toward the per-frame limit of two.
                Stacks.RemoveFirst();

                if (ias == null)
                    continue;

                ias.Create();
                n++;
                if (n > 1)
                    break;
            }
            OnAutoShowReCheck();
        }
    }


    public void Add(IAutoShow obj)
    {
        Stacks.AddLast(obj);
        enabled = true;

    }

    public void OnAutoShowReCheck()
    {
        LinkedListNode<IAutoShow> node = Stacks.First, node_next;
        // Next is read before the node is removed, so the walk can continue after removal.
        while(Stacks.Count>0 && node!=null)
        {
            node_next = node.Next;
            if(node.Value.CheckBounds())
            {
                node.Value.Create();
                Stacks.Remove(node);
            }
            node = node_next;
        }
    }

    public void Clear()
    {
        Stacks.Clear();
    }
}

[System.Serializable]
public class AutoShowCallback : UnityEngine.Events.UnityEvent
{

}

public class AutoShow : MonoBehaviour
{

    public AutoShowCallback OnActived = new AutoShowCallback();

    bool _isactived = false;

    public bool CheckBounds()
    {
        Vector2 position = ViewController.worldCamera.WorldToScreenPoint(transform.position);
        // Allows a 100-pixel margin beyond every screen edge, so on a 1920-wide screen any x
        // strictly between -100 and 2020 passes.
        if (position.x < Screen.width + 100 && position.x > -100 && position.y < Screen.height + 100 && position.y > -100)
        {
            return true;
        }
        return false;
    }

    public bool Active()
    {
        // Later calls return false and neither reactivate the object nor invoke OnActived again.
        if(!_isactived)
        {
            _isactived = true;
            gameObject.SetActiveEx(true);
            OnActived.Invoke();
            return true;
        }
        return false;
    }
}
