// Replacement for the Adfurikun SDK: AdfurikunMovieRewardUtility, a rewarded movie that is always ready and plays to the
// end: at the end of the frame it sends MovieRewardCallback (status, reward name, reward amount) to the source object.
using System;
using System.Collections;
using UnityEngine;

public class AdfurikunMovieRewardUtility
{
    public enum ADF_MovieStatus
    {
        PrepareSuccess,
        StartPlaying,
        FinishedPlaying,
        FailedPlaying,
        AdClose,
    }

    public static readonly AdfurikunMovieRewardUtility instance = new AdfurikunMovieRewardUtility();

    GameObject srcObject;

    public void setMovieRewardSrcObject(GameObject obj) { srcObject = obj; }

    public bool isPreparedMovieReward() { return srcObject != null; }

    public void playMovieReward()
    {
        Console.Error.WriteLine("[adfurikun] rewarded movie shown to the end");
        EngineHost.FrameEnded += Report;
    }

    void Report()
    {
        EngineHost.FrameEnded -= Report;
        Send(ADF_MovieStatus.StartPlaying);
        Send(ADF_MovieStatus.FinishedPlaying);
    }

    void Send(ADF_MovieStatus status)
    {
        if (srcObject == null) return;
        srcObject.SendMessage("MovieRewardCallback", new ArrayList { (int)status, "", "" }, SendMessageOptions.DontRequireReceiver);
    }
}
