namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by ElectronicKeyActions.DSTLostCylindersAndCopy; each key is its own name.
    /// </summary>
    public static class CLIQAPITooltipLangKeys
    {
        public const string ElectronicKeyDST_Info_InvalidReadedPDKeyType_InvalidTypeText = nameof(ElectronicKeyDST_Info_InvalidReadedPDKeyType_InvalidTypeText);
        public const string ElectronicKeyDeactivate_Error_GenericText = nameof(ElectronicKeyDeactivate_Error_GenericText);
        public const string ElectronicKeyUpdateDST_Error_GenericText = nameof(ElectronicKeyUpdateDST_Error_GenericText);
        public const string ElectronicKey_Error_ProgramDynamicKeyAccessesForReplacementKey = nameof(ElectronicKey_Error_ProgramDynamicKeyAccessesForReplacementKey);
        public const string ElectronicKey_Info_InvalidReadedPDKeyType_ElectronicKeyNotExistText = nameof(ElectronicKey_Info_InvalidReadedPDKeyType_ElectronicKeyNotExistText);
        public const string ElectronicKey_Info_InvalidReadedPDKeyType_GenericText = nameof(ElectronicKey_Info_InvalidReadedPDKeyType_GenericText);
        public const string ElectronicKey_Info_InvalidReadedPDKeyType_WrongMKSText = nameof(ElectronicKey_Info_InvalidReadedPDKeyType_WrongMKSText);
        public const string ElectronicKeysCreateDynamicLOALAccessesProgressbarInformation = nameof(ElectronicKeysCreateDynamicLOALAccessesProgressbarInformation);
        public const string ElectronicKeysDynamicKeyReplacement_Update_CKeyCantAuthenticateMessage_Error = nameof(ElectronicKeysDynamicKeyReplacement_Update_CKeyCantAuthenticateMessage_Error);
        public const string ElectronicKeysDynamicKeyReplacement_Update_DirectKeyCantAuthenticateMessage_Error = nameof(ElectronicKeysDynamicKeyReplacement_Update_DirectKeyCantAuthenticateMessage_Error);
        public const string ElectronicKeysReplacement_ProcessCylinders_LOT_Information_Text = nameof(ElectronicKeysReplacement_ProcessCylinders_LOT_Information_Text);
        public const string ElectronicKeysSetAsLost_ProcessCylinders_Progress_Text = nameof(ElectronicKeysSetAsLost_ProcessCylinders_Progress_Text);
        public const string HandInForChangeElectronicKey_GenericText = nameof(HandInForChangeElectronicKey_GenericText);
        public const string Log_UpdateElectronicKey_DST_Description = nameof(Log_UpdateElectronicKey_DST_Description);
    }
}
