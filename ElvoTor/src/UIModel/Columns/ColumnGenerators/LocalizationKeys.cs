namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class LocalizationKeys
    {
        public const string Article_Key = "Article_Key";
        public const string Authorization_Key = "Authorization_Key";
        public const string CylinderList_AltMarkingKey = "CylinderList_AltMarkingKey";
        public const string CylinderList_CylinderColorKey = "CylinderList_CylinderColorKey";
        public const string CylinderList_CylinderLengthKey = "CylinderList_CylinderLengthKey";
        public const string CylinderList_CylinderLength_02Key = "CylinderList_CylinderLength_02Key";
        public const string CylinderList_FirmwareVersionKey = "CylinderList_FirmwareVersionKey";
        public const string CylinderList_FirmwareVersion_02Key = "CylinderList_FirmwareVersion_02Key";
        public const string CylinderList_MarkingKey = "CylinderList_MarkingKey";
        public const string CylinderList_SecondNameKey = "CylinderList_SecondNameKey";
        public const string CylinderList_TypeKey = "CylinderList_TypeKey";
        public const string Description_Key = "Description_Key";
        public const string DeviceType_Key = "DeviceType_Key";
        public const string KeyHolder_Key = "KeyHolder_Key";
        public const string KeyList_AltMarkingKey = "KeyList_AltMarkingKey";
        public const string KeyList_FirmwareVersionKey = "KeyList_FirmwareVersionKey";
        public const string KeyList_HandInDateTimeKey = "KeyList_HandInDateTimeKey";
        public const string KeyList_HandOutDateTimeKey = "KeyList_HandOutDateTimeKey";
        public const string KeyList_KeyHolderFirstNameKey = "KeyList_KeyHolderFirstNameKey";
        public const string KeyList_KeyHolderFullNameKey = "KeyList_KeyHolderFullNameKey";
        public const string KeyList_KeyHolderLastNameKey = "KeyList_KeyHolderLastNameKey";
        public const string KeyList_LastDstUpdateKey = "KeyList_LastDstUpdateKey";
        public const string KeyList_LastRemoteUpdateKey = "KeyList_LastRemoteUpdateKey";
        public const string KeyList_MarkingKey = "KeyList_MarkingKey";
        public const string KeyList_NamKey = "KeyList_NamKey";
        public const string KeyList_RevalidationDateKey = "KeyList_RevalidationDateKey";
        public const string KeyList_TypeKey = "KeyList_TypeKey";
        public const string KeyList_ValidityFromKey = "KeyList_ValidityFromKey";
        public const string KeyList_ValidityModeKey = "KeyList_ValidityModeKey";
        public const string KeyList_ValidityToKey = "KeyList_ValidityToKey";
        public const string LastStatusKey = "LastStatusKey";
        public const string Marking_Key = "Marking_Key";
        public const string Name_Key = "Name_Key";
        public const string Status_Key = "Status_Key";
    }
}
