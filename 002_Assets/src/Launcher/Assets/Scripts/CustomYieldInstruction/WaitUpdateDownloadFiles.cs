/*
 * Lets a coroutine yield until the supplied delegate returns false, since Unity polls keepWaiting
 * every frame.
 */
using UnityEngine;

public class WaitUpdateDownloadFiles : CustomYieldInstruction
{
    UpdateDownloadFiles mKeepWaitingFunc;
    public WaitUpdateDownloadFiles(UpdateDownloadFiles keepWaitingFunc)
    {
        mKeepWaitingFunc = keepWaitingFunc;
    }

    public override bool keepWaiting
    {
        get { return mKeepWaitingFunc(); }
    }
}
