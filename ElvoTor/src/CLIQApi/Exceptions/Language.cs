namespace ElvoTor.CLIQApi.Exceptions
{
    /// <summary>
    /// Language text IDs of the device API exception messages.
    /// </summary>
    public static class Language
    {
        public const string API_DEVICE_NOT_AUTHORIZED_OR_IN_USE_1 = "API_DEVICE_NOT_AUTHORIZED_OR_IN_USE_1";
        public const string API_DEVICE_GENERAL_ERROR_1 = "API_DEVICE_GENERAL_ERROR_1";
    }
}
