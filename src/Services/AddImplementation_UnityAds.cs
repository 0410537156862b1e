/*
 * Starts the ads SDK, then uses a profiled coroutine on the runner to keep retrying a rewarded
 * video load until a load call returns true.
 */
using System.Collections;
using AdsStub;
using UnityEngine;

public interface IAds
{
    void Init(IPangolinCoroutineRunner runner);
}

public class AddImplementation_UnityAds : IAds
{
    public void Init(IPangolinCoroutineRunner runner)
    {
        AdsSdk.Initialize("pangolin");
        runner.StartProfiledCoroutine("AdsLoad", Load());
    }

    // Asks for a video every 30 seconds until one fills.
    IEnumerator Load()
    {
        while (!AdsSdk.Load("rewardedVideo"))
        {
            // The wait is in real time, so the retry delay keeps counting while Time.timeScale is
            // zero.
            yield return new WaitForSecondsRealtime(30f);
        }
    }
}
