namespace ElvoTor.FileFormats.SGUFIEngine
{
    /// <summary>
    /// Exception messages of the SGUFI decompressors.
    /// </summary>
    public static class SGUFIAppStrings
    {
        public const string SGUFIStringExceptionMessageInvalidTrickyHeaderFlag = "Compressed data has an invalid header flag";
        public const string SGUFIStringExceptionMessageUnpackErr = "Compressed data cannot be unpacked";
        public const string SGUFIStringExceptionMessageInvalidFile = "Compressed data is not valid";
    }
}
