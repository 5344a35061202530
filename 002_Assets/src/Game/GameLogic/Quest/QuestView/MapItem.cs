/*
 * Shows one map button with the map's name and icon, shows a dot while the open encounter is on
 * its map, and opens the quest view when clicked. MapItemPage tilts these items while scrolling,
 * then calls StopActions and RotateBack to settle them; isAction keeps one settle sequence at a
 * time.
 */
using UnityEngine;
using System;

public class MapItem : MonoBehaviour
{
    private bool isAction = false;
    private static float time = 0.1f;
    private static float rate = 0.5f;

    public VELDEBEXButton MapImage;
    public UIText MapName;

    private MapModel _model;

    public void SetMapModel(MapModel model)
    {
        _model = model;
        MapName.text = model.Config.map_name;
        MapImage.curImage.spriteInfo = model.Config.GetIcon();
        // Closed maps turn black and stop taking raycasts, so the button gets no clicks;
        // OnClickMapItem checks isOpen as well.
        if (_model.isOpen)
        {
            MapImage.curImage.color = Color.white;
            MapImage.curImage.raycastTarget = true;
        }
        else
        {
            MapImage.curImage.color = Color.black;
            MapImage.curImage.raycastTarget = false;
        }
    }

    private void Update()
    {
        Transform EncounterDot = transform.Find("EncounterDot");
        if (PlayerModel.encounter != null && PlayerModel.encounter.AtMap(_model) && PlayerModel.encounter.IsOpen)
        {
            EncounterDot.SetActiveEx(true);
        }
        else
        {
            EncounterDot.SetActiveEx(false);
        }
    }

    public void StopActions()
    {
        isAction = false;
        AVG.Action.StopAllActions(gameObject);
    }

    public void RotateBack()
    {
        // MapItemPage calls this every frame while still, so later calls return until onEnd or
        // StopActions clears the flag.
        if (isAction)
        {
            return;
        }
        isAction = true;

        // localEulerAngles gives z in 0..360; folding it into -180..180 turns 350 into -10, so the
        // swing goes the short way.
        float z = transform.localEulerAngles.z;
        if (z > 180)
        {
            z -= 360;
        }
        if (z < -180)
        {
            z += 360;
        }
        AVG.ActSequence queue = new AVG.ActSequence();
        // Each step flips and halves the angle: a start of 20 adds steps to -10, 5 and -2.5, then
        // the final step to 0, each lasting time.
        while (Mathf.Abs(z) > 4f)
        {
            AVG.ActRotateTo to1 = new AVG.ActRotateTo();
            to1.time = time;
            z = -z * rate;
            to1.end = new Vector3(0, 0, z);
            queue.addAction(to1);
        }
        AVG.ActRotateTo to = new AVG.ActRotateTo();
        to.time = time;
        to.end = new Vector3(0, 0, 0);
        queue.addAction(to);
        queue.onEnd = () => isAction = false;
        queue.run(gameObject);
    }

    public void OnClickMapItem()
    {
        if (!_model.isOpen)
        {
            return;
        }
        QuestView.OpenView(_model.config_id);        
    }
}
