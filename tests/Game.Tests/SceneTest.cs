using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: the device settings point at a fresh folder, and every test starts in an empty scene.
/// </summary>
public abstract class SceneTest : IDisposable
{
    [ModuleInitializer]
    internal static void InitDevice()
    {
        Host.DataPath = Path.Combine(AppContext.BaseDirectory, "apk");
        Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    }

    protected SceneTest()
    {
        Host.Reset();
        Host.NetworkType = "wifi";
        Host.Platform = RuntimePlatform.Android;
        Host.QuitRequested = false;
        Host.AndroidCalls.Clear();
        Host.Blits.Clear();
        lock (Host.Log)
            Host.Log.Clear();
    }

    public virtual void Dispose()
    {
        Host.Reset();
    }

    protected static T Make<T>(string name = "go") where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}
