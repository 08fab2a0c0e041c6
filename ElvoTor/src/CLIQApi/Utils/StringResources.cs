namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Texts the device commands write to the command log.
    /// </summary>
    public static class StringResources
    {
        public const string CliqApiPostCommand = "Post command: ";
        public const string CliqAPIRequestLoALCommand = "Request LOAL command";
        public const string CliqAPIRequestAuditTrailsQueryCommand = "Request audit trails query command";
        public const string CliqAPIRequestAuthenticationQueryCommand = "Request authentication query command";
        public const string CLIQAPIRequestAuthenticationQueryComand = CliqAPIRequestAuthenticationQueryCommand;
    }
}
