/*
 * Lays out up to five MapItems per page cell and tilts them with the page's horizontal motion.
 * SetMaps fills slots for a range of models and picks a fixed layout by how many were filled.
 * Update samples transform.position each frame: while the page moves it stops the items' settle
 * actions and rotates each item by the x distance across the recent samples; once still it drops
 * one sample per frame and asks every item to RotateBack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapItemPage : PageViewCell
{

    private static Vector3[] MapPos5 = new Vector3[5] {
        new Vector3(-380,300,0),
        new Vector3(-190,50 ,0),
        new Vector3(0,300,0),
        new Vector3(190,50,0),
        new Vector3(380,300,0),
    };
    private static Vector3[] MapPos4 = new Vector3[4] {
        new Vector3(-300,300,0),
        new Vector3(-100,50 ,0),
        new Vector3(100,300,0),
        new Vector3(300,50,0),
    };

    private static Vector3[] MapPos3 = new Vector3[3] {
        new Vector3(-300,175,0),
        new Vector3(0,175,0),
        new Vector3(300,175,0),
    };

    private static Vector3[] MapPos2 = new Vector3[2] {
        new Vector3(-200,175,0),
        new Vector3(200,175,0),
    };
    private static Vector3[] MapPos1 = new Vector3[1] {
            new Vector3(0,230,0),
        };

    /// <summary>
    /// Layouts keyed by filled-slot count; entry i is the local position of the i-th active item.
    /// </summary>
    private static Dictionary<int, Vector3[]> _PossList = new Dictionary<int, Vector3[]>
    {
        { 5, MapPos5 },
        { 4, MapPos4 },
        { 3, MapPos3 },
        { 2, MapPos2 },
        { 1, MapPos1 },
    };

    public List<MapItem> _mapItems = new List<MapItem>();
    private LinkedList<float> posx = new LinkedList<float>();

    private Vector3 lastPos = Vector3.zero;
    public void SetMaps(List<MapModel> models, int start, int end)
    {
        int count = 0;
        // Slot i - start shows model i, so _mapItems needs at least end - start entries; slots
        // past the last model are hidden.
        for (int i = start; i < end; i++)
        {
            if (i >= models.Count)
            {
                _mapItems[i - start].gameObject.SetActiveEx(false);
            }
            else
            {
                count++;
                _mapItems[i - start].gameObject.SetActiveEx(true);
                _mapItems[i - start].SetMapModel(models[i]);
            }
        }
        // Filled slots form a prefix, so the first count items take the layout; count must be 1 to
        // 5 for the lookup to find a table.
        Vector3[] poss1 = _PossList[count];
        for (int i = 0; i < count; i++)
        {
            _mapItems[i].transform.localPosition = poss1[i];
        }
    }

    /// <summary>
    /// Resetting on enable and on disable keeps a reused cell from showing a leftover tilt.
    /// </summary>
    private void OnEnable()
    {
        foreach (var item in _mapItems)
        {
            item.Rect().localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    private void OnDisable()
    {
        foreach (var item in _mapItems)
        {
            item.Rect().localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    private void Update()
    {
        if (lastPos == transform.position)
        {
            if (posx.Count > 0)
            {
                posx.RemoveFirst();
                foreach (var item in _mapItems)
                {
                    item.RotateBack();
                }
            }
            return;
        }
        foreach (var item in _mapItems)
        {
            item.StopActions();
        }
        // Removing before adding caps the window at 11 samples.
        if (posx.Count > 10)
        {
            posx.RemoveFirst();
        }
        posx.AddLast(transform.position.x);
        lastPos = transform.position;

        float x1 = posx.First.Value;
        float x2 = posx.Last.Value;
        float xx = x2 - x1;
        // Wraps the oldest-to-newest x distance into -2668..2668 by 4002, then each 30 units
        // becomes one degree: a 300 move right gives z = -10.
        if (xx > 2668)
        {
            xx -= 4002;
        }
        if (xx < -2668)
        {
            xx += 4002;
        }
        foreach (var item in _mapItems)
        {
            float z = -(xx / 30);
            if (z > 180)
            {
                z -= 360;
            }
            if (z < -180)
            {
                z += 360;
            }

            item.Rect().localEulerAngles = new Vector3(0, 0, z);
        }

    }
}
