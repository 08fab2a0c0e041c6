namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Values the ELS adapters write when the file gives none, and their log text.
    /// </summary>
    public static class FileFormatsConstants
    {
        /// <summary>
        /// Length stored for a cylinder side whose length is missing, as the A2B adapter stores it.
        /// </summary>
        public const string Empty = " ";
        public const string AdaptationError = nameof(AdaptationError);
    }
}
