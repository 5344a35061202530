/*
 * The backlog screen. BacklogView serves as the table's data source over AVG.History: it sizes
 * each row from its text length and whether it has a portrait, and fills in BacklogCell rows. A
 * cell can replay its voice line through the shared stage audio source. The static
 * AudioPlayingCell records which cell owns playback, and the other cells clear their playing
 * state. OnOpenClick shows the view, reloads it, and scrolls to the newest entry.
 */
using UnityEngine;
using System;
using UnityEngine.UI;



public class BacklogCell : TableViewCell
{
    public UIImage Bg;
    public UIText Txt;

    public UIImage Bg2;
    public UIText Txt2;

    public Button BtnCv;
    public UIImage Head;

    public bool IsPlaying;

    public string CvPath;

    /// <summary>
    /// Shared by all cells: the one whose voice is playing now. The other cells notice the mismatch
    /// in Update and stop.
    /// </summary>
    public static BacklogCell AudioPlayingCell;

    public override void OnCreate()
    {
        rectTransform.sizeDelta = new Vector2(570, 150);
    }

    /// <summary>
    /// The previous owner is told to finish, and the old clip is released, before the new clip is
    /// assigned and played. A timer set to the clip's length then ends the playing state. The clip
    /// is loaded synchronously.
    /// </summary>
    public void OnCvClick()
    {
        AudioClip clip = AudioLoadMgr.I.LoadSync(CvPath);
        AVG.UI.Stage.AudioSource.Stop();

        if (AudioPlayingCell != null) AudioPlayingCell.OnAudioFinished();

        AudioLoadMgr.I.Destroy(AVG.UI.Stage.AudioSource.clip);

        AVG.UI.Stage.AudioSource.clip = clip;
        AVG.UI.Stage.AudioSource.Play();

        AudioPlayingCell = this;

        IsPlaying = true;

        Invoke("OnAudioFinished", clip.length);
    }

    void Update()
    {
        // Checks every 30 frames, so a cell that lost playback to another cell resets within about
        // half a second at 60 fps.
        if (IsPlaying && Time.frameCount % 30 == 0 && AudioPlayingCell != this)
        {
            OnAudioFinished();
        }
    }

    public void OnAudioFinished()
    {
        if (IsPlaying)
        {
            // Cancels the pending length timer so it cannot end a later replay.
            CancelInvoke();
            IsPlaying = false;
            BtnAnimStop();
        }
    }

    public void BtnAnimStop()
    {
        Utils.Log("stop:" + CvPath);
    }
}

public class BacklogView : ViewController, ITableViewDataSource {

    /// <summary>
    /// 列表控制器
    /// </summary>
    public VFreeListController vlctlr;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Estimates the wrapped line count: a newline starts a new line, as do 26 characters without
    /// an icon or 18 with one. Height is 33 per line plus 10, or plus 60 with an icon. Example: 30
    /// characters with no icon wrap once, leaving curLen at 4, so the height is 2*33+10 = 76.
    /// </summary>
    float GetCellHeight(string iconPath, string v)
    {
        int lineNum = 1, curLen = 0;
        for (int i = 0; i < v.Length; i++)
        {
            if (v[i] == '\n')
            {
                curLen = 0;
                lineNum++;
            }
            else
            {
                curLen++;
                if (string.IsNullOrEmpty(iconPath) && curLen == 26)
                {
                    curLen = 0;
                    lineNum++;
                }
                else if (!string.IsNullOrEmpty(iconPath) && curLen == 18)
                {
                    curLen = 0;
                    lineNum++;
                }
            }
        }

        // A line that ends exactly on a wrap or a newline is not counted twice. For example, 26
        // characters without an icon gives 1 line. Empty text gives 0 lines, so a height of 10.
        if(curLen == 0)
        {
            lineNum--;
        }

        return string.IsNullOrEmpty(iconPath) ? (lineNum * 33 + 10) : (lineNum * 33 + 60);
    }

    /*
     * 实现ITableViewDataSource接口 *
     */
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        Vector2 sz;
        sz = new Vector2();
        sz.x = 660;

        // Indexes past the end of the history get the fixed height of 150.
        if (index >= AVG.History.Count)
        {
            sz.y = 150;
        }
        else
        {
            AVG.HistoryUnit unit = AVG.History.GetUnit(index);
            // Rows without an icon are at least 43 high, and rows with an icon at least 150.
            if (string.IsNullOrEmpty(unit.icon)) {
                float h = GetCellHeight(null, unit.text);
                if (h < 43)
                {
                    h = 43;
                }
                sz.y = h;
            }
            else {
                float h = GetCellHeight(unit.icon, unit.text);
                if (h < 150)
                {
                    h = 150;
                }

                sz.y = h;
            }
        }
        return sz;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return AVG.History.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell) {
        BacklogCell mineCell = cell as BacklogCell;

        AVG.HistoryUnit unit = AVG.History.GetUnit(cell.Index);
        // Without an icon, the row hides the head and background and uses Txt2. With one, it shows
        // the head at native size and the background, and uses Txt.
        if (unit.icon == null)
        {
            mineCell.Head.gameObject.SetActiveEx(false);
            mineCell.Txt2.gameObject.SetActiveEx(true);
            mineCell.Bg.gameObject.SetActiveEx(false);
            mineCell.Txt2.text = unit.text;
            
        }
        else
        {
            mineCell.Head.gameObject.SetActiveEx(true);
            mineCell.Head.spriteInfo = Loader.GetSpriteInfo(unit.icon);
            mineCell.Head.SetNativeSize();
            mineCell.Txt2.gameObject.SetActiveEx(false);
            mineCell.Bg.gameObject.SetActiveEx(true);
            mineCell.Txt.text = unit.text;
        }

        mineCell.CvPath = unit.cv;
        // The voice button is shown whenever cv is not the empty string.
        if (unit.cv != string.Empty)
        {
            mineCell.BtnCv.gameObject.SetActiveEx(true);
        }
        else
        {
            mineCell.BtnCv.gameObject.SetActiveEx(false);
        }
    }

    public void OnOpenClick()
    {
        gameObject.SetActiveEx(true);
        // Reload reads History again so entries added since the last open appear. Moving to the
        // bottom shows the latest line.
        vlctlr.Reload();
        vlctlr.MoveContentBottom();
    }

    public void OnCellClick(TableViewController table, TableViewCell cell) {
        // Nothing
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell) {
        // Nothing
    }
}
