namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by CKeyActions; each key is its own name.
    /// </summary>
    public static class CKeyActions_Strings
    {
        public const string AreYouSureToMarkCKeyAsBroken = nameof(AreYouSureToMarkCKeyAsBroken);
        public const string AreYouSureToMarkCKeyAsLost = nameof(AreYouSureToMarkCKeyAsLost);
        public const string AreYouSureToMarkCKeyAsOK = nameof(AreYouSureToMarkCKeyAsOK);
        public const string AutomaticHandInText = nameof(AutomaticHandInText);
        public const string CKeyDoesNotBelongToSystem = nameof(CKeyDoesNotBelongToSystem);
        public const string CKeyMarkedAsBroken = nameof(CKeyMarkedAsBroken);
        public const string CKeyMarkedAsLost = nameof(CKeyMarkedAsLost);
        public const string CKeyMasterNeedsToBeInserted = nameof(CKeyMasterNeedsToBeInserted);
        public const string CKeyNotConnected = nameof(CKeyNotConnected);
        public const string CKeyNotIsNotInserted = nameof(CKeyNotIsNotInserted);
        public const string CKeyNotPertainingToSystem = nameof(CKeyNotPertainingToSystem);
        public const string CKeyPINReset = nameof(CKeyPINReset);
        public const string CKeyReturnedToSystem = nameof(CKeyReturnedToSystem);
        public const string CannotMarkAuthenticatedCKeyAsBroken = nameof(CannotMarkAuthenticatedCKeyAsBroken);
        public const string CannotMarkAuthenticatedCKeyAsLost = nameof(CannotMarkAuthenticatedCKeyAsLost);
        public const string ChangeCKeyPINError = nameof(ChangeCKeyPINError);
        public const string CurrentMechatronicNotInSystem = nameof(CurrentMechatronicNotInSystem);
        public const string CurrentMechatronicNotInSystemTransactionCanceled = nameof(CurrentMechatronicNotInSystemTransactionCanceled);
        public const string ErrorDisablingCKey = nameof(ErrorDisablingCKey);
        public const string ErrorGeneratingCKeyPIN = nameof(ErrorGeneratingCKeyPIN);
        public const string ErrorRemovingLOT = nameof(ErrorRemovingLOT);
        public const string ErrorSettingCKeyPIN = nameof(ErrorSettingCKeyPIN);
        public const string ErrorSettingCKeyPINMessage = nameof(ErrorSettingCKeyPINMessage);
        public const string ErrorSettingFirmwareUpgradeMode = nameof(ErrorSettingFirmwareUpgradeMode);
        public const string ErrorTransactionCanceled = nameof(ErrorTransactionCanceled);
        public const string InvalidCKeyInserted = nameof(InvalidCKeyInserted);
        public const string LogCKeyMarkedAsBroken = nameof(LogCKeyMarkedAsBroken);
        public const string LogCKeyReturnedToSystem = nameof(LogCKeyReturnedToSystem);
        public const string ResetingCKeyPINCanOnlyBeDoneByCKeyMasterKey = nameof(ResetingCKeyPINCanOnlyBeDoneByCKeyMasterKey);
    }
}
