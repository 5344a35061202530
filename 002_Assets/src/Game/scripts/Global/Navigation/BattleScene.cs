/*
 * Starts a battle scene by opening the battle view, then loading the camera, screen, cut-in and
 * effect prefabs one after another, each inside the previous load's callback so every step can use
 * the objects made before it. Each loaded object is stored on the shared BattleECS.ECS state and
 * hidden at once. After the last load, battle progress starts and BattleRealStart runs half a
 * second later to show everything, finish scene start-up, unpause and begin the battle.
 */
using System;
using UnityEngine;

public class BattleScene : NavigateController
{
    public Canvas BattleUIRoot;
    /// <summary>
    /// No background node is used for this scene.
    /// </summary>
    public override BGNode Bg
    {
        get
        {
            return null;
        }
    }

    public static BattleScene Instance;

    protected override bool haveLoading()
    {
        return true;
    }

    protected override void OnStart()
    {
        Instance = this;
        AudioPlayer.StopBGM(0.5f);

        this.OpenViewAsync<BattleView>(false, (ret) =>
        {
            // View must be stored first, since UI and Preload read it on the next lines.
            BattleECS.ECS.View = ret as BattleView;
            BattleECS.ECS.UI = BattleECS.ECS.View.UIView;
            BattleECS.ECS.Progress.Preload();
            BattleECS.ECS.View.SetActiveEx(false);
            Loader.LoadPrefab("Prefabs/Battle/View/BattleCamera", BattleECS.ECS.MainTrans, (ret2) =>
            {
                Camera cam = (ret2 as GameObject).GetComponent<Camera>();
                UpdateViewport(cam);
                Loader.LoadPrefab("Prefabs/Battle/View/BattleScreen", BattleECS.ECS.MainTrans, (ret3) =>
                {
                    BattleECS.ECS.Screen = (ret3 as GameObject).GetComponent<BattleScreen>();
                    BattleECS.ECS.Screen.GetComponent<Canvas>().worldCamera = this.GetComponent<Canvas>().worldCamera;
                    BattleECS.ECS.Screen.BattleCamera = cam;
                    // Pulls the camera 500 units back along z from its parent.
                    cam.transform.localPosition = new Vector3(0, 0, -500);
                    BattleECS.ECS.Screen.SetActiveEx(false);
                    Loader.LoadPrefab("Prefabs/Battle/View/CutIn", BattleECS.ECS.MainTrans, (ret4) =>
                    {
                        BattleECS.ECS.CutIn = (ret4 as GameObject).GetComponent<BattleCutIn>();
                        // Offsets the cut-in 4000 units along x from the battle root.
                        BattleECS.ECS.CutIn.transform.localPosition = new Vector3(4000, 0, 0);
                        UpdateViewport(BattleECS.ECS.CutIn.Camera);
                        BattleECS.ECS.CutIn.SetActiveEx(false);
                        Loader.LoadPrefab("Prefabs/Battle/View/BattleEffectTrans", BattleECS.ECS.MainTrans, (ret5) =>
                        {
                            BattleECS.ECS.EffectTrans = (ret5 as GameObject).GetComponent<BattleEffectTrans>();
                            // The effect layer shares the battle camera's world position.
                            BattleECS.ECS.EffectTrans.transform.position = cam.transform.position;
                            UpdateViewport(BattleECS.ECS.EffectTrans.GetComponent<Camera>());
                            BattleECS.ECS.EffectTrans.SetActiveEx(false);
                            BattleECS.ECS.Progress.Start();
                            // Runs after Progress.Start, so battle progress is started before any
                            // object is shown.
                            Invoke("BattleRealStart", 0.5f);
                        });
                    });
                });
            });
        });
    }

    private void BattleRealStart()
    {
        BattleECS.ECS.View.SetActiveEx(true);
        BattleECS.ECS.Screen.SetActiveEx(true);
        BattleECS.ECS.CutIn.SetActiveEx(true);
        BattleECS.ECS.EffectTrans.SetActiveEx(true);
        OnStartFinished();
        // Unpausing follows OnStartFinished and comes before BattleBegin.
        BattleECS.ECS.Paused = false;
        BattleECS.ECS.Progress.BattleBegin();
    }
}
