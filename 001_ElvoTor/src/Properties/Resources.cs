namespace ElvoTor.Properties
{
    /// <summary>
    /// Names the program refers to through its resources: database field names and the labels of
    /// the log identities. Each holds its own name.
    /// </summary>
    public static class Resources
    {
        public const string ID = "ID";
        public const string IDSystem = "IDSystem";
        public const string IDExternal = "IDExternal";
        public const string Name = "Name";
        public const string Notes = "Notes";
        public const string Status = "Status";
        public const string Position = "Position";
        public const string FromPosition = "FromPosition";
        public const string Offset = "Offset";
        public const string CylinderQty = "CylinderQty";
        public const string AccessesIndex = "AccessesIndex";
        public const string ReminderDateTime = "ReminderDateTime";
        public const string Person = "Person";
        public const string User = "User";
        public const string Key = "Key";
        public const string System = "System";
        public const string Type = "Type";
        public const string Version = "Version";
        public const string STR_UNKNOWN_KEY_JOB_REASON = "STR_UNKNOWN_KEY_JOB_REASON";
        public const string STR_UNKNOWN_CYL_JOB_REASON = "STR_UNKNOWN_CYL_JOB_REASON";
    }
}
