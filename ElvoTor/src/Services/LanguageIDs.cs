namespace ElvoTor.Services
{
    // Language keys the services show through the language manager; each key is its own name.

    internal static class GENERAL
    {
        internal static class KeyList
        {
            public const string LOAD = nameof(LOAD);
        }
    }

    internal static class MessageID
    {
        public const string KeyList_OpenNode_ErrorOpenNode = nameof(KeyList_OpenNode_ErrorOpenNode);
        public const string KeyList_SearchScannedKey_KeyDisabledByFilter = nameof(KeyList_SearchScannedKey_KeyDisabledByFilter);
    }

    internal static class I
    {
        public const string KEY_LIST_SERVICE_LOAD_KEY_LIST_ERROR_MESS = nameof(KEY_LIST_SERVICE_LOAD_KEY_LIST_ERROR_MESS);
    }

    /// <summary>
    /// Language texts named by number.
    /// </summary>
    internal enum LanguageTextID
    {
        LID_ERR_LOADING_DATA
    }
}
