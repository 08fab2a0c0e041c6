namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Language keys used by SGUFIELSEncryptedFirmwaresAdapter; each key is its own name.
    /// </summary>
    public static class Placeholders
    {
        public const string FirmwareType = nameof(FirmwareType);
    }
}
