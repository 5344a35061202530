/*
 * Runs the script stage: each frame it advances pending actions and then the parser, and it turns
 * screen touches into parser steps according to the parser's current wait type. It also sets the
 * background image or prefab on the navigation background and shows or hides the CG image. Skip
 * requests either go straight to the parser's next step or first pass through a confirmation alert
 * when story tips text is set.
 */
using System;
using UnityEngine;

namespace AVG
{
    public class Stage : MonoBehaviour
    {
        public AudioSource AudioSource;
        public UIImage Flash;
        public UIImage CG;

        void Update()
        {
            // Actions are advanced before the parser in every frame.
            Action.UpdateActions();
            Config.Parser.Update();
        }

        public void FreeImage()
        {
            AVGObjectManager.I.RemoveItems();
        }

        public void OnAvgTouched()
        {
            // A touch on a hidden dialog shows it, and then still acts on the wait type below.
            if (UI.Dialog.IsShow == false)
            {
                UI.Dialog.ShowDialog();
            }

            switch (Config.Parser.WaitType)
            {
                // None, WaitJump, AllStop and AutoNext ignore the touch.
                case WaitStopType.None:
                    break;
                case WaitStopType.WaitTime:
                    // During a timed wait a touch skips ahead: the flag is raised, the parser
                    // skips its wait and actions are pushed to their finished state.
                    Handlers.SkipToStop = true;
                    Config.Parser.Skip();
                    Action.SkipToFinished(null);
                    break;
                case WaitStopType.WaitJump:
                    break;
                case WaitStopType.AllStop:
                    break;
                case WaitStopType.AutoNext:
                    break;
                case WaitStopType.WaitNoClearPage:
                    // Both page waits move to the next tag using the page change result and stop
                    // stage audio and voice; only the clearing case empties the dialog text first
                    // and passes true.
                    Config.Parser.DoNextTag(UI.Dialog.ChangePage(false));
                    UI.Stage.AudioSource.Stop();
                    AudioPlayer.StopCV();
                    break;
                case WaitStopType.WaitClearPage:
                    UI.Dialog.ClearText();
                    Config.Parser.DoNextTag(UI.Dialog.ChangePage(true));
                    UI.Stage.AudioSource.Stop();
                    AudioPlayer.StopCV();
                    break;
                case WaitStopType.WaitTouch:
                    // A plain touch wait just moves on to the next tag.
                    Config.Parser.DoNextTag();
                    break;
            }
        }

        public void SetBackground(string path)
        {
            // A second fixed path under the background folder is passed alongside the requested
            // one, then the background is set to the configured depth and tinted white.
            ViewController.Navigation.Bg.SetBgImage(path, PathInfo.ImageAvgBgPath + "avgtestbg");
            ViewController.Navigation.Bg.transform.localPosition = new Vector3(0, 0, Config.BG_Z);
            ViewController.Navigation.Bg.SetBgColor(UnityEngine.Color.white);
        }

        public void SetBackgroundPrefab(string path, Callback_Object cb)
        {
            ViewController.Navigation.Bg.AddPrefab(path, cb);
            ViewController.Navigation.Bg.transform.localPosition = new Vector3(0, 0, Config.BG_Z);
        }

        public void SetCG(string path)
        {
            // An empty path clears and hides the CG; otherwise a missing sprite falls back to a
            // fixed test CG, and the image is reset to the origin and unit scale before it is
            // shown.
            if (path == string.Empty)
            {
                CG.spriteInfo = null;
                CG.gameObject.SetActiveEx(false);
            }
            else
            {
                CG.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageCGPath + path);
                if (CG.spriteInfo == null)
                {
                    CG.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageCGPath + "cg_test");
                }
                CG.transform.localPosition = Vector3.zero;
                CG.transform.localScale = Vector3.one;
                CG.gameObject.SetActiveEx(true);
            }
        }

        public void OnSkipClick()
        {
            // With story tips set, skipping needs confirmation through an OK and Cancel alert, and
            // no alert opens while WaitTime is -2; without tips the skip happens at once.
            if (Handlers.story_tips != string.Empty)
            {
                if (Config.Parser.WaitTime != -2)
                {
                    AlertHelper.Open(AlertBtnType.OkAndCancel, new string[] { TextConfig.Tr(10101010), Handlers.story_tips },
                        () =>
                        {
                            Config.Parser.SkipToNextStep();
                        });
                }
            }
            else
            {
                Config.Parser.SkipToNextStep();
            }
        }
    }
}
