namespace ElvoTor.Utils.ELS
{
    /// <summary>
    /// Element and attribute names of the stored ELS document, and the format of its dates.
    /// </summary>
    public static class ELSLiterals
    {
        public const string ELSSection = "ELS";
        public const string ELSSubSection = "ELSSub";
        public const string ELSVersion = "ELSVersion";
        public const string VersionMajor = "VersionMajor";
        public const string VersionMinor = "VersionMinor";
        public const string CreationDate = "CreationDate";
        public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
    }
}
