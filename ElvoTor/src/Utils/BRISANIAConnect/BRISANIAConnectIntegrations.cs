namespace ElvoTor.Utils.BRISANIAConnect
{
    public static class BRISANIAConnectIntegrations
    {
        /// <summary>
        /// Check if BRISANIA Connect Is Running
        /// </summary>
        /// <returns>True if it is, false otherwise</returns>
        public static bool IsBRISANIAConnectRunning()
        {
            // GetProcessesByName returns an empty array rather than null, so the Length check is
            // what decides the result. The process list is read twice.
            if (System.Diagnostics.Process.GetProcessesByName("BRISANIAConnect") != null && System.Diagnostics.Process.GetProcessesByName("BRISANIAConnect").Length > 0)
            {
                return true;
            }
            return false;
        }
    }
}
