namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// CLIQ type of the pending jobs a remote controller call acts on. The calls send no value of
    /// it; no values are known beyond None.
    /// </summary>
    public static class CLIQTypes
    {
        public enum CLIQType
        {
            None = 0
        }
    }

    /// <summary>
    /// Reason a job is pending on the remote controller. The calls send no value of it; no values
    /// are known beyond None.
    /// </summary>
    public enum PendingReasonsEnum
    {
        None = 0
    }
}
