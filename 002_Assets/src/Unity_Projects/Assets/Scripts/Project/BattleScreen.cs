/*
 * Drives the battle camera for screen shakes and cut-in zooms, choosing between the battle camera
 * and the cut-in camera from the shared public status. Entering and leaving a cut-in each queue
 * two actions on BattleCamera, a camera-scale action and a move action, which run together over
 * the same duration. Meanwhile the coroutine waits on the effect transition or on a matching
 * delay.
 */
using Anim;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Canvas))]
public class BattleScreen : MonoBehaviour
{
    public Transform[] Positions;
    public Camera BattleCamera;
    public Transform Bg;

    /// <summary>
    /// Returns the cut-in camera only while the public status is Cutin, so a shake started during a
    /// cut-in lands on that camera instead.
    /// </summary>
    public Camera CurrentCamera
    {
        get
        {
            if (BattleECS.ECS.PublicStatus.status == Com_PublicStatus.Type.Cutin)
                return BattleECS.ECS.CutIn.Camera;
            return BattleCamera;
        }
    }
    public UISpriteRenderer Mask;
    public RectTransform Root;

    public Shake[] ScreenShake = new Shake[2];

    private void Start()
    {
        BattleECS.ECS.Stage.currentBattleConfig.SetIcon(Bg);
        
        BattleCamera.depth = 0.5f;
    }

    public void OnShake(float time = 0.2f, float w = 10, float h = 10)
    {
        // The battle camera goes back to its rest position first, even when the shake is applied
        // to the cut-in camera. CutOutStart also moves it to this point.
        BattleCamera.transform.localPosition = new Vector3(0, 0, -500);
        ScreenShake[0] = CurrentCamera.GetOrAddComponent<Shake>();
        ScreenShake[0].Duration = time;
        ScreenShake[0].Wave = new Vector2(w, h);
        ScreenShake[0].OnStart();
        ScreenShake[0].Replay();
    }

    public IEnumerator CutInStart(BattleEntity entity)
    {
        // Entity types at or above boss in the enum take the boss cut-in. Other entities charge,
        // zoom and pan before their role cut-in.
        if (entity.Type.type >= Com_TypeData.Com_EntityType.boss)
        {
            yield return BattleECS.ECS.EffectTrans.CutInStartBoss();
        }
        else
        {
            entity.Spine.Unit.Charge();
            var act = Action.AddAction<CameraScale>(BattleCamera);
            act.ReleaseType = ReleaseType.ReleaseAction;
            act.End = 250;
            act.Duration = 0.2f;
            var act2 = Action.AddAction<GlobalMoveTo>(BattleCamera);
            act2.ReleaseType = ReleaseType.ReleaseAction;
            act2.EndPos = entity.Spine.Unit.transform.position;
            // The pan target sits 100 units above the unit, and the camera keeps its own z, so
            // only x and y change.
            act2.EndPos.y += 100;
            act2.EndPos.z = BattleCamera.transform.position.z;
            act2.Duration = 0.2f;
            yield return BattleECS.ECS.EffectTrans.CutInStartRole(entity.Spine.Unit);
        }
    }

    public void CutInEnd()
    {
        BattleECS.ECS.EffectTrans.CutOutStart();
    }

    public IEnumerator CutOutStart()
    {
        var act = Action.AddAction<CameraScale>(BattleCamera);
        act.ReleaseType = ReleaseType.ReleaseAction;
        act.End = 425;
        act.Duration = 0.6f;
        var act2 = Action.AddAction<MoveTo>(BattleCamera);
        act2.ReleaseType = ReleaseType.ReleaseAction;
        act2.EndPos = new Vector3(0, 0, -500);
        act2.Duration = 0.6f;
        // The wait matches the 0.6 s actions, so the caller resumes once the camera has zoomed out
        // and returned.
        yield return new WaitForSeconds(0.6f);
    }
}
