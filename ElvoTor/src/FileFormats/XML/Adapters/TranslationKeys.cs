namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// Language keys used by XMLCKeysAdapter, XMLMechanicalKeysAdapter; each key is its own name.
    /// </summary>
    public static class TranslationKeys
    {
        public const string KeyLineIDDoesntMatch = nameof(KeyLineIDDoesntMatch);
        public const string XMLMechanicalKeysAdapter_Save = nameof(XMLMechanicalKeysAdapter_Save);
        public const string XML_CLIQ_UID = nameof(XML_CLIQ_UID);
        public const string XML_COULD_NOT_FIND_CKEY_KEY_GROUP_REFERENCE = nameof(XML_COULD_NOT_FIND_CKEY_KEY_GROUP_REFERENCE);
        public const string XML_FALSE_MASTER_CKEY_ADDED = nameof(XML_FALSE_MASTER_CKEY_ADDED);
        public const string XML_LOG_IMPORT_CKEY = nameof(XML_LOG_IMPORT_CKEY);
        public const string XML_MASTER_CKEY_FALSE_REPLACEMENT = nameof(XML_MASTER_CKEY_FALSE_REPLACEMENT);
        public const string XML_REPLACEMENT_CKEY_ADDED = nameof(XML_REPLACEMENT_CKEY_ADDED);
    }
}
