namespace ElvoTor.FileFormats.Backup.DataParts
{
    /// <summary>
    /// Text formats shared by the backup sections.
    /// </summary>
    public static class MBXmlNamespaceProvider
    {
        /// <summary>
        /// Date and time down to milliseconds, e.g. 2019-03-07 14:05:09.123
        /// </summary>
        public static string GetDateTimeFormatWithMilliseconds()
        {
            return "yyyy-MM-dd HH:mm:ss.fff";
        }
    }
}
