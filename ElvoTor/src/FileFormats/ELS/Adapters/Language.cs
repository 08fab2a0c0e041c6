namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Language keys used by SGUFIELSCKeysAdapter, SGUFIELSEncryptedFirmwaresAdapter, SGUFIELSKeyGroupsAdapter; each key is its own name.
    /// </summary>
    public static class Language
    {
        public const string Import = nameof(Import);
        public const string Keys_Groups_ImportIssues_InvalidKeyGroupId = nameof(Keys_Groups_ImportIssues_InvalidKeyGroupId);
        public const string Keys_Groups_ImportIssues_InvalidKeyLine = nameof(Keys_Groups_ImportIssues_InvalidKeyLine);
        public const string Keys_Groups_Import_Messages_InvalidKeyGroupFCode = nameof(Keys_Groups_Import_Messages_InvalidKeyGroupFCode);
        public const string Programming = nameof(Programming);
        public const string Type = nameof(Type);
        public const string UIDIsInvalidForThatType = nameof(UIDIsInvalidForThatType);
        public const string Update = nameof(Update);
        public const string fromELS = nameof(fromELS);
        public const string groupIsInvalidForThatType = nameof(groupIsInvalidForThatType);
        public const string strFirmware = nameof(strFirmware);
        public const string strFirmwareUpdated = nameof(strFirmwareUpdated);
        public const string token_item_1295314 = nameof(token_item_1295314);
        public const string vroumvroum = nameof(vroumvroum);
        public const string withExternalID = nameof(withExternalID);
    }
}
