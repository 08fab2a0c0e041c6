namespace ElvoTor.AllGemein.Resources.ExceptionMessages
{
    /// <summary>
    /// Language keys used by the key audit trail actions; each key is its own name.
    /// </summary>
    public static class ExceptionMessages
    {
        public const string ERROR_READ_AUDIT_TRAIL = nameof(ERROR_READ_AUDIT_TRAIL);
        public const string INFO_AUDIT_TRAIL_NOT_ENABLED = nameof(INFO_AUDIT_TRAIL_NOT_ENABLED);
        public const string INFO_INSERTED_KEYS_DIFFERENT_RETRY = nameof(INFO_INSERTED_KEYS_DIFFERENT_RETRY);
        public const string INFO_INSERT_APPROVER_KEY = nameof(INFO_INSERT_APPROVER_KEY);
        public const string INFO_INSERT_CKEY = nameof(INFO_INSERT_CKEY);
        public const string INFO_READ_AUDIT_TRAIL = nameof(INFO_READ_AUDIT_TRAIL);
        public const string INFO_READ_AUDIT_TRAIL_REMOTE = nameof(INFO_READ_AUDIT_TRAIL_REMOTE);
        public const string INFO_REMOTE_READ_KEY_AUDIT_TRAIL = nameof(INFO_REMOTE_READ_KEY_AUDIT_TRAIL);
        public const string INFO_REMOTE_READ_KEY_AUDIT_TRAIL_AUTOMATIC_ALREADY_ACTIVE = nameof(INFO_REMOTE_READ_KEY_AUDIT_TRAIL_AUTOMATIC_ALREADY_ACTIVE);
        public const string OPERATION_READ_KEY_AUDIT_TRAIL = nameof(OPERATION_READ_KEY_AUDIT_TRAIL);
    }
}
