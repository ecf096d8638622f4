// Test support: every test starts from an empty engine, a fresh data folder, no script singletons
// left from an earlier test, and the Steam stand-in unpaid.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class SteamBridge
{
    const string Library = "ZalvibexSteamBridge.dll";

    [DllImport(Library)] public static extern void SteamBridgeSetPaid(bool paid);
    [DllImport(Library)] public static extern void SteamBridgeSetOverlay(bool open);
    [DllImport(Library)] public static extern bool SteamBridgeIsUnlocked(int achievementId);
    [DllImport(Library)] public static extern void SteamBridgeReset();
}

public abstract class EngineTest : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "engine-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Restart();
        SteamBridge.SteamBridgeReset();
        Host.DataPath = Path.Combine(Folder, "Data");
    }

    /// <summary>Clears the scene and the static fields that scripts keep objects in, as a new run of the game would.</summary>
    protected static void Restart()
    {
        Host.Reset();
        foreach (Type type in typeof(Storage).Assembly.GetTypes())
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral && !field.IsInitOnly && !field.FieldType.IsValueType && field.FieldType != typeof(string))
                    field.SetValue(null, null);
    }

    public virtual void Dispose()
    {
        Restart();
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }
}
