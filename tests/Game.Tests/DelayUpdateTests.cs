/*
 * Checks the DelayUpdate singleton's queue: work queued during an Update runs later in that same
 * frame, duplicate CallLater entries collapse while CallLaterMore entries do not, a stopped item
 * is skipped, and a throwing callback is logged without stopping the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DelayUpdateTests : SceneTest
{
    /// <summary>
    /// Static so the static Later callback can reach it; Delay clears it for each test.
    /// </summary>
    static readonly List<string> calls = new List<string>();

    class Queuer : MonoBehaviour
    {
        void Update()
        {
            calls.Add("update " + Time.frameCount);
            Singleton<DelayUpdate>.Instance.CallLater(Later, "x");
        }

        static void Later(params object[] args)
        {
            calls.Add("later " + Time.frameCount + " " + args[0]);
        }
    }

    static DelayUpdate Delay()
    {
        calls.Clear();
        DelayUpdate d = Singleton<DelayUpdate>.Instance;
        // One step before queueing, so the singleton's first frame is behind each test.
        Host.Step();
        return d;
    }

    static void Count(params object[] args)
    {
        calls.Add("count");
    }

    [Fact]
    public void CallbackQueuedInUpdateRunsLaterInTheSameFrame()
    {
        Delay();
        Make<Queuer>();
        Host.Step();
        int f = Time.frameCount;
        Assert.Equal(new[] { "update " + f, "later " + f + " x" }, calls);
    }

    [Fact]
    public void CallLaterOncePerCallbackCallLaterMoreEveryTime()
    {
        DelayUpdate d = Delay();
        d.CallLater(Count);
        // A new delegate over the same method still counts as the queued one, so it runs once.
        d.CallLater(new DelayUpdate.DelayCall(Count));
        Host.Step();
        Assert.Single(calls);
        // Queued work runs once, not again on later frames.
        Host.Step();
        Assert.Single(calls);
        d.CallLaterMore(Count);
        d.CallLaterMore(Count);
        Host.Step();
        Assert.Equal(3, calls.Count);
        DelayUpdate.DelayCallItem item = d.CallLater(Count);
        // Setting stopExecute on the returned item skips it.
        item.stopExecute = true;
        Host.Step();
        Assert.Equal(3, calls.Count);
    }

    [Fact]
    public void ThrowingCallbackIsLoggedAndTheRestRun()
    {
        DelayUpdate d = Delay();
        d.CallLater(a => { throw new InvalidOperationException("boom"); });
        d.CallLater(Count);
        Host.Step();
        // The throwing callback is logged with its message, and the next callback still runs.
        Assert.Equal(new[] { "count" }, calls);
        Assert.Contains(Host.Log, l => l.StartsWith("ERROR: 执行延迟回调报错:boom"));
    }
}
