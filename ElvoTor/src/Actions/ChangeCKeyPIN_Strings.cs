namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by CKeyActions; each key is its own name.
    /// </summary>
    public static class ChangeCKeyPIN_Strings
    {
        public const string CKeyPINChanged = nameof(CKeyPINChanged);
        public const string InvalidPIN = nameof(InvalidPIN);
        public const string InvalidPUK = nameof(InvalidPUK);
        public const string PINAuthenticationError = nameof(PINAuthenticationError);
        public const string PINBlocked = nameof(PINBlocked);
        public const string PUKAuthenticationError = nameof(PUKAuthenticationError);
        public const string PUKDisabled = nameof(PUKDisabled);
    }
}
