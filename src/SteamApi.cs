/*
 * Wraps a native bridge object: the constructor creates it, every public call forwards its handle
 * to the matching native function, and Dispose or the finalizer releases it once. Update must be
 * called regularly, since IsOverlayActive only reports the result of the latest Update.
 */
using System;
using System.Runtime.InteropServices;

public class SteamApi : IDisposable
{
    private const string Library = "ZalvibexSteamBridge.dll";

    [DllImport(Library)]
    private static extern IntPtr CreateSteamApi();

    [DllImport(Library)]
    private static extern void DisposeSteamApi(IntPtr pObject);

    [DllImport(Library)]
    private static extern bool LoadAssets(IntPtr pObject, uint appId);

    [DllImport(Library)]
    private static extern bool Initialize(IntPtr pObject);

    [DllImport(Library)]
    private static extern bool Update(IntPtr pObject);

    [DllImport(Library)]
    private static extern void OpenStorePage(IntPtr pObject);

    [DllImport(Library)]
    private static extern void UnlockAchievement(IntPtr pObject, int achievementId);

    /// <summary>
    /// This handle is owned by the wrapper and is set to IntPtr.Zero once released, so a second
    /// Dispose does not free it again.
    /// </summary>
    private IntPtr m_pNativeObject;

    private bool isOverlayActive;

    public SteamApi()
    {
        m_pNativeObject = CreateSteamApi();
    }

    public bool IsOverlayActive
    {
        get
        {
            return isOverlayActive;
        }
    }

    #region IDisposable Implementation

    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// bDisposing is true when called from Dispose and false when called from the finalizer; only
    /// the explicit path suppresses finalization, because the handle is already freed by then.
    /// </summary>
    protected virtual void Dispose(bool bDisposing)
    {
        if (m_pNativeObject != IntPtr.Zero)
        {
            DisposeSteamApi(m_pNativeObject);
            m_pNativeObject = IntPtr.Zero;
        }

        // If disposing equals true, dispose all managed
        // and unmanaged resources.
        if (bDisposing)
        {
            // Tell the garbage collector not to call the finalizer
            // since all resources have already been freed.

            GC.SuppressFinalize(this);
        }
    }

    // Use C# destructor syntax for finalization code.
    ~SteamApi()
    {
        // Simply call Dispose(false).
        Dispose(false);
    }

    #endregion

    public bool LoadAssets()
    {
        // Replace with the application's Steam app id.
        const uint appId = 0;
        return LoadAssets(m_pNativeObject, appId);
    }

    public bool Initialize()
    {
        return Initialize(m_pNativeObject);
    }

    public void Update()
    {
        // The native Update result is kept as the overlay state until the next call.
        isOverlayActive = Update(m_pNativeObject);
    }

    public void OpenStorePage()
    {
        OpenStorePage(m_pNativeObject);
    }

    public void UnlockAchievement(int achievementId)
    {
        UnlockAchievement(m_pNativeObject, achievementId);
    }
}
