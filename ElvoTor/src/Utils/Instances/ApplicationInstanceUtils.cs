using System.Diagnostics;
using System.Security.Principal;
using System.Threading;

namespace ElvoTor.Utils.Instances;

public class ApplicationInstanceUtils
{
    private static Mutex _globalMutex;

    public ApplicationInstanceUtils()
    {
    }

    /// <summary>
    ///     Checks if the app is an Administrator
    /// </summary>
    /// <returns>Is administrator</returns>
    public bool IsAdministrator()
    {
        return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
    }

    /// <summary>
    ///     Checks if another instance of CLIQ Local is running
    /// </summary>
    public bool IsInstanceRunning()
    {
        // The mutex is kept in a static field so it stays owned for the life of the process; the
        // first caller creates it and later copies see createdNew as false.
        _globalMutex = new Mutex(true, "CLIQLocalManager-C6156BCAB3E6417FB8611D7B08E94F03", out var createdNew);
        return !createdNew;
    }

    public bool IsInstallerRunning()
    {
        // Matches by process name without the ".exe" extension; any running process with this name
        // counts.
        var exsist = Process.GetProcessesByName("CLIQLocalManagerInstaller");
        if (exsist.Length != 0) return true;
        return false;
    }
}
