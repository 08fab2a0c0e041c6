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
        public const string ControllerLogs_GettingLogsSuccessfully = nameof(ControllerLogs_GettingLogsSuccessfully);
        public const string ControllerLogs_NoLogsAvailable = nameof(ControllerLogs_NoLogsAvailable);
        public const string Error_Message = nameof(Error_Message);
        public const string Loading_Message = nameof(Loading_Message);
        public const string Message_Controller_Renewing_Message_CLM_certificate_01 = nameof(Message_Controller_Renewing_Message_CLM_certificate_01);
        public const string Message_Controller_Renewing_Message_CLM_certificate_02 = nameof(Message_Controller_Renewing_Message_CLM_certificate_02);
        public const string Message_Controller_Renewing_Message_CLM_certificate_03 = nameof(Message_Controller_Renewing_Message_CLM_certificate_03);
        public const string Message_Controller_Renewing_Message_CLM_certificate_04 = nameof(Message_Controller_Renewing_Message_CLM_certificate_04);
        public const string Message_Controller_Renewing_Message_CLM_certificate_05 = nameof(Message_Controller_Renewing_Message_CLM_certificate_05);
        public const string Message_Controller_Renewing_Message_CLM_certificate_07 = nameof(Message_Controller_Renewing_Message_CLM_certificate_07);
        public const string Message_Controller_Renewing_Message_Controller_certificate_01 = nameof(Message_Controller_Renewing_Message_Controller_certificate_01);
        public const string Message_Controller_Renewing_Message_Controller_certificate_05 = nameof(Message_Controller_Renewing_Message_Controller_certificate_05);
        public const string Message_Controller_Renewing_Message_Controller_certificate_ServerConfirmationResponse04 = nameof(Message_Controller_Renewing_Message_Controller_certificate_ServerConfirmationResponse04);
        public const string Message_Controller_Renewing_Message_Controller_certificate_ServerRenewalResponse02 = nameof(Message_Controller_Renewing_Message_Controller_certificate_ServerRenewalResponse02);
        public const string Message_Controller_Renewing_Message_PD_certificates_01 = nameof(Message_Controller_Renewing_Message_PD_certificates_01);
        public const string Message_Controller_Renewing_Message_PD_certificates_02 = nameof(Message_Controller_Renewing_Message_PD_certificates_02);
        public const string Message_Controller_Renewing_Message_PD_certificates_03 = nameof(Message_Controller_Renewing_Message_PD_certificates_03);
        public const string Message_Controller_Renewing_Message_PD_certificates_04 = nameof(Message_Controller_Renewing_Message_PD_certificates_04);
        public const string Message_Controller_Renewing_Message_Reset_Controller_01 = nameof(Message_Controller_Renewing_Message_Reset_Controller_01);
        public const string Message_Controller_Renewing_Message_Toggles_found = nameof(Message_Controller_Renewing_Message_Toggles_found);
        public const string Message_Renewal_Completed = nameof(Message_Renewal_Completed);
        public const string Message_Renewal_Error = nameof(Message_Renewal_Error);
        public const string RemoteController_EditingRemoteJobs = nameof(RemoteController_EditingRemoteJobs);
        public const string RemoteController_GenericCertificateLocation = nameof(RemoteController_GenericCertificateLocation);
        public const string RemoteController_GettingLastControllerUpdate = nameof(RemoteController_GettingLastControllerUpdate);
        public const string RemoteController_ReceivingJobsFromController = nameof(RemoteController_ReceivingJobsFromController);
        public const string RemoteController_ReceivingRevalidatedKeysInformation = nameof(RemoteController_ReceivingRevalidatedKeysInformation);
        public const string RemoteController_Reseted = nameof(RemoteController_Reseted);
        public const string RemoteController_Resetting = nameof(RemoteController_Resetting);
        public const string RemoteController_RevalidateRemoteKey = nameof(RemoteController_RevalidateRemoteKey);
        public const string RemoteController_RevalidatingKeys = nameof(RemoteController_RevalidatingKeys);
        public const string RemoteController_ScanningForController = nameof(RemoteController_ScanningForController);
        public const string RemoteController_SendingAvailableWallPDsToController = nameof(RemoteController_SendingAvailableWallPDsToController);
        public const string RemoteController_SendingLostKeysToController = nameof(RemoteController_SendingLostKeysToController);
        public const string RemoteController_SwitchingToGenericCertificate = nameof(RemoteController_SwitchingToGenericCertificate);
        public const string RemoteController_Synchronizing = nameof(RemoteController_Synchronizing);
        public const string RemoteController_UpdatingWallPDsParameters = nameof(RemoteController_UpdatingWallPDsParameters);
        public const string RemoteController_ValidatingControllerCertificates = nameof(RemoteController_ValidatingControllerCertificates);
        public const string ControllerConfigurationNotAdded = nameof(ControllerConfigurationNotAdded);
        public const string ControllerReturnedError = nameof(ControllerReturnedError);
        public const string NoDynamicJobsToCheck = nameof(NoDynamicJobsToCheck);
        public const string OperationExecutedWithErrors = nameof(OperationExecutedWithErrors);
        public const string OperationExecutedWithoutErrors = nameof(OperationExecutedWithoutErrors);

        /// <summary>
        /// Separator of the job IDs in a controller job's LinkedJobs, as ControllerActions writes them.
        /// </summary>
        public static class Delimiters
        {
            public const string splitLinkedJobsLastOperations = ",";
        }
    }
}
