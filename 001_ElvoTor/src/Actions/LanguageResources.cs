namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by ControllerActions; each key is its own name.
    /// </summary>
    public static class LanguageResources
    {
        public const string ControllerActions_ControllerStatus = nameof(ControllerActions_ControllerStatus);
        public const string ControllerActions_ControllerStatusMenuTitle = nameof(ControllerActions_ControllerStatusMenuTitle);
        public const string ControllerActions_Reset = nameof(ControllerActions_Reset);
        public const string ControllerActions_ResetControllerMessage = nameof(ControllerActions_ResetControllerMessage);
        public const string ControllerActions_ResetControllerQuestion = nameof(ControllerActions_ResetControllerQuestion);
        public const string ControllerActions_ResetError = nameof(ControllerActions_ResetError);
        public const string ControllerConnectionStatus_GetStatusInProgress_Title = nameof(ControllerConnectionStatus_GetStatusInProgress_Title);
        public const string Error_Message = nameof(Error_Message);
        public const string Loading_Message = nameof(Loading_Message);
        public const string RemoteController_CertificatesAreValid = nameof(RemoteController_CertificatesAreValid);
        public const string RemoteController_CheckForControllerSoftwareUpdateFailed = nameof(RemoteController_CheckForControllerSoftwareUpdateFailed);
        public const string RemoteController_CheckingControllerSoftwareUpdate = nameof(RemoteController_CheckingControllerSoftwareUpdate);
        public const string RemoteController_ConfirmingReceivedRevalidatedKeyInformation = nameof(RemoteController_ConfirmingReceivedRevalidatedKeyInformation);
        public const string RemoteController_ControllerSoftwareIsUpdated = nameof(RemoteController_ControllerSoftwareIsUpdated);
        public const string RemoteController_EditingRemoteJobs = nameof(RemoteController_EditingRemoteJobs);
        public const string RemoteController_GenericCertificateLocation = nameof(RemoteController_GenericCertificateLocation);
        public const string RemoteController_GetStatusError = nameof(RemoteController_GetStatusError);
        public const string RemoteController_GettingLastControllerUpdate = nameof(RemoteController_GettingLastControllerUpdate);
        public const string RemoteController_GettingRevalidateKeyReport = nameof(RemoteController_GettingRevalidateKeyReport);
        public const string RemoteController_GettingStatus = nameof(RemoteController_GettingStatus);
        public const string RemoteController_LockingController = nameof(RemoteController_LockingController);
        public const string RemoteController_ReceivingJobsFromController = nameof(RemoteController_ReceivingJobsFromController);
        public const string RemoteController_ReceivingRevalidatedKeysInformation = nameof(RemoteController_ReceivingRevalidatedKeysInformation);
        public const string RemoteController_RemoteCertificateSavedAt = nameof(RemoteController_RemoteCertificateSavedAt);
        public const string RemoteController_RenewingCertificates = nameof(RemoteController_RenewingCertificates);
        public const string RemoteController_Reseted = nameof(RemoteController_Reseted);
        public const string RemoteController_Resetting = nameof(RemoteController_Resetting);
        public const string RemoteController_RevalidateRemoteKey = nameof(RemoteController_RevalidateRemoteKey);
        public const string RemoteController_RevalidatingKeys = nameof(RemoteController_RevalidatingKeys);
        public const string RemoteController_ScanningController = nameof(RemoteController_ScanningController);
        public const string RemoteController_ScanningForController = nameof(RemoteController_ScanningForController);
        public const string RemoteController_ScanningIPList = nameof(RemoteController_ScanningIPList);
        public const string RemoteController_ScanningLocalNetwork = nameof(RemoteController_ScanningLocalNetwork);
        public const string RemoteController_ScanningNetwork = nameof(RemoteController_ScanningNetwork);
        public const string RemoteController_SendingAvailableWallPDsToController = nameof(RemoteController_SendingAvailableWallPDsToController);
        public const string RemoteController_SendingLostKeysToController = nameof(RemoteController_SendingLostKeysToController);
        public const string RemoteController_SettingLocalCertificate = nameof(RemoteController_SettingLocalCertificate);
        public const string RemoteController_SwitchingToGenericCertificate = nameof(RemoteController_SwitchingToGenericCertificate);
        public const string RemoteController_Synchronizing = nameof(RemoteController_Synchronizing);
        public const string RemoteController_UpdatingWallPDsParameters = nameof(RemoteController_UpdatingWallPDsParameters);
        public const string RemoteController_ValidatingControllerCertificates = nameof(RemoteController_ValidatingControllerCertificates);
    }
}
