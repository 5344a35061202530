/*
 * Keeps a registry of drag and drop nodes, each pointing back to this controller through its
 * Controller field. Adding a node that this controller already owns does nothing. A node owned by
 * another controller is logged and then taken over. OnDestroy clears both sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class DragDrop : MonoBehaviour
{
	private HashSet<DragNode> _allDragNodes = new HashSet<DragNode>();
	private HashSet<DropNode> _allDropNodes = new HashSet<DropNode>();

    void Start()
    {
    }

    private void OnDestroy()
    {
        Clear();
    }


    public void AddDragNode(DragNode drag)
    {
        if (drag.Controller == this)
        {
            return;
        }
        if (drag.Controller != null)
        {
            Utils.LogError("[DragDrop AddDragNode] drag has Controller");
        }
        drag.Controller = this;
        _allDragNodes.Add(drag);
    }

    public void AddDropNode(DropNode drop)
    {
        if (drop.Controller == this)
        {
            return;
        }
        if (drop.Controller != null)
        {
            Utils.LogError("[DragDrop AddDropNode] drop has Controller");
        }
        drop.Controller = this;
        _allDropNodes.Add(drop);
    }

    /// <summary>
    /// Empties both sets; the nodes keep their Controller reference.
    /// </summary>
    public void Clear()
    {
        _allDragNodes.Clear();
        _allDropNodes.Clear();
    }

    void Update()
    {
    }
}
