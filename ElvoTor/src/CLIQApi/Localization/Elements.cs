namespace ElvoTor.CLIQApi.Localization
{
    /// <summary>
    /// Language text IDs of the device API elements.
    /// </summary>
    public static class Elements
    {
        public static class CliqAPIExceptions
        {
            public const string CLIQAPIBaseException = "CLIQAPIBaseException";
            public const string CLIQAPIACKCKeyOutOfMemoryException = "CLIQAPIACKCKeyOutOfMemoryException";
            public const string CLIQAPIACKElementNotPresentException = "CLIQAPIACKElementNotPresentException";
            public const string CLIQAPIACKInvalidIndexException = "CLIQAPIACKInvalidIndexException";
            public const string CLIQAPIACKUnknownCommandCodeException = "CLIQAPIACKUnknownCommandCodeException";
        }
    }
}
