/*
 * Base scene behaviour whose Awake runs the overridable Init hook. CheckViews refreshes only those
 * registered views whose GameObjects are active, skipping hidden ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScenenManager : MonoBehaviour
{
	public List<string> m_ListViewNames = new List<string>();

	private Dictionary<string, ViewController> m_Views = new Dictionary<string, ViewController>();

	public virtual string m_DefaultViewName
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual void Awake()
	{
		this.Init();
	}

	public virtual void Start()
	{
	}

	public virtual void Init()
	{
	}

	public virtual void CheckViews()
	{
		foreach (ViewController current in this.m_Views.Values)
		{
			if (current.gameObject.activeSelf)
			{
				current.RefreshUI();
			}
		}
	}
}
