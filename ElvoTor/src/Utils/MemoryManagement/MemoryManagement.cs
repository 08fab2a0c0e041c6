/*
 * Forces garbage collection and finalization on demand to shrink the process's managed memory. Any
 * exception from these steps is swallowed, so callers never see a failure.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace ElvoTor.Utils.MemoryManagement
{
    public class MemoryManagement
    {
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int SetProcessWorkingSetSize(IntPtr process, int minimumWorkingSetSize, int maximumWorkingSetSize);

        /// <summary>
        /// Flush memory from a GPUx process
        /// </summary>
        public void FlushMemory()
        {
            try
            {
                // The loop stops before GC.MaxGeneration, so where MaxGeneration is 2 it collects
                // only generations 0 and 1, each as a forced, blocking collection.
                for (int i = 0; i < GC.MaxGeneration; i++)
                {
                    GC.Collect(i, GCCollectionMode.Forced, true);
                    // Waiting for finalizers after each pass lets objects freed by finalizers be
                    // reclaimed by the next pass.
                    GC.WaitForPendingFinalizers();
                    GCNotificationStatus cs = GC.WaitForFullGCComplete();
                }
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    System.Diagnostics.Process.GetCurrentProcess().Dispose();
                }
            }
            catch (Exception)
            {
            }

        }
    }
}
