using System.Diagnostics;
using System.Threading;

namespace WPFInstaller.Utils.Instances;

public class ApplicationInstanceUtils
{
    private static Mutex _globalMutex;

    /// <summary>
    ///     Checks if another instance of the set-up is running
    /// </summary>
    public bool IsInstanceRunning()
    {
        // Kept in a static field so the mutex stays owned for the life of the process.
        _globalMutex = new Mutex(true, "ElvoTorInstaller-5A0C1E7B2F3D4C8E9B6A7D1F0E2C3B4A", out var createdNew);
        return !createdNew;
    }

    /// <summary>
    ///     Checks if the management program is running
    /// </summary>
    public bool IsCLMRunning()
    {
        return Process.GetProcessesByName("ElvoTor").Length != 0;
    }
}
