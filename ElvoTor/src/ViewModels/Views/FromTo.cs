namespace ElvoTor.ViewModels.Views
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class FromTo
    {
        public const string AAKeySoftware = "AAKeySoftware";
        public const string Level3CKey = "Level3CKey";
        public const string LockOrCKeyDeleted = "LockOrCKeyDeleted";
        public const string ToReplaceNotAllowedInvalidPasswordCharacterError = "ToReplaceNotAllowedInvalidPasswordCharacterError";
        public const string ToReplacePasswordErrorPasswordsDoNotCoincide = "ToReplacePasswordErrorPasswordsDoNotCoincide";
        public const string To_the_data_could_not_be_loaded = "To_the_data_could_not_be_loaded";
    }
}
