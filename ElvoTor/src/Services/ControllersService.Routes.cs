using System;

namespace ElvoTor.Services
{
    // Routes, file names, log texts and localization keys of the remote controller calls. Each
    // constant carries its own name as its text.

    internal static class RestAPI
    {
        public const string ControllerAptPackVersion = nameof(ControllerAptPackVersion);
        public const string ControllerJobsStatus = nameof(ControllerJobsStatus);
        public const string ControllerStatus = nameof(ControllerStatus);
        public const string ControllerUpdatedJobsData = nameof(ControllerUpdatedJobsData);
        public const string ControllerVersion = nameof(ControllerVersion);
        public const string ControllersInformation = nameof(ControllersInformation);
        public const string GetKeyUpdatedLocalCopy = nameof(GetKeyUpdatedLocalCopy);
        public const string RevalidatedKeys = nameof(RevalidatedKeys);
    }

    internal static class RestParameters
    {
        public const string DateTimeNow = nameof(DateTimeNow);
        public const string LoginTimeInDB = nameof(LoginTimeInDB);
        public const string LogoutTimeInDB = nameof(LogoutTimeInDB);
        public const string TransactionID = nameof(TransactionID);
    }

    internal static class HardcodedStrings
    {
        public const string ControllerSoftware_UpdateFile_Filter = nameof(ControllerSoftware_UpdateFile_Filter);
        public const string LocalizationKey_Cancel = nameof(LocalizationKey_Cancel);
        public const string LocalizationKey_Progress_UpdateControllerSoftware = nameof(LocalizationKey_Progress_UpdateControllerSoftware);
        public const string Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_CheckSoftwareToUpdadeLog = nameof(Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_CheckSoftwareToUpdadeLog);
        public const string Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_GettingLocation = nameof(Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_GettingLocation);
        public const string Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_GettingRemoteVersion = nameof(Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_GettingRemoteVersion);
        public const string Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_GettingRemoteVersionWithResponse = nameof(Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_GettingRemoteVersionWithResponse);
        public const string Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_NoUpdateNeeded = nameof(Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_NoUpdateNeeded);
        public const string Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_RemoteSoftwareVersionLog = nameof(Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_RemoteSoftwareVersionLog);
        public const string Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_StartingUpdate = nameof(Log_LocalController_Controllers_CheckControllerSoftwareToUpdate_StartingUpdate);
        public const string Log_LocalController_Controllers_UpdateControllerSoftware_SendingRollback = nameof(Log_LocalController_Controllers_UpdateControllerSoftware_SendingRollback);
        public const string Log_LocalController_Controllers_UpdateControllerSoftware_SendingRollbackWithResponse = nameof(Log_LocalController_Controllers_UpdateControllerSoftware_SendingRollbackWithResponse);
        public const string Log_LocalController_Controllers_UpdateControllerSoftware_UpdateRemoteSuccess = nameof(Log_LocalController_Controllers_UpdateControllerSoftware_UpdateRemoteSuccess);
        public const string Log_LocalController_Controllers_UpdateControllerSoftware_UpdateTimeout = nameof(Log_LocalController_Controllers_UpdateControllerSoftware_UpdateTimeout);
        public const string Log_LocalController_Controllers_UpdateControllerSoftware_UpdateWithResponse = nameof(Log_LocalController_Controllers_UpdateControllerSoftware_UpdateWithResponse);
        public const string Log_String_Dot = nameof(Log_String_Dot);
        public const string UpdateOrderingFileName = nameof(UpdateOrderingFileName);
        public const string UpdateRollbackOrderingFileName = nameof(UpdateRollbackOrderingFileName);
        public const string Url_Route_Controllers = nameof(Url_Route_Controllers);
        public const string Url_Route_Controllers_SendUpdateRollback = nameof(Url_Route_Controllers_SendUpdateRollback);
        public const string Url_Route_Controllers_UpdateWallPDParams = nameof(Url_Route_Controllers_UpdateWallPDParams);
        public const string Url_Route_Controllers_Update_MOD_MAN_REMOTE_SET = nameof(Url_Route_Controllers_Update_MOD_MAN_REMOTE_SET);
    }

    internal static class ParametersAPI
    {
        public const string CONTROLLERS_OPERATIONS_GET_APT_PACK = nameof(CONTROLLERS_OPERATIONS_GET_APT_PACK);
        public const string CONTROLLERS_OPERATIONS_GET_MSI = nameof(CONTROLLERS_OPERATIONS_GET_MSI);
        public const string CONTROLLERS_OPERATIONS_GET_UPDATE = nameof(CONTROLLERS_OPERATIONS_GET_UPDATE);
        public const string CONTROLLERS_OPERATIONS_REVALIDATE_KEYS_SERVICE_ROUTE = nameof(CONTROLLERS_OPERATIONS_REVALIDATE_KEYS_SERVICE_ROUTE);
        public const string CONTROLLERS_OPERATIONS_ROUTE = nameof(CONTROLLERS_OPERATIONS_ROUTE);
        public const string PARAMETER_MAJOR_VERSION_ROUTE = nameof(PARAMETER_MAJOR_VERSION_ROUTE);
        public const string PARAMETER_MINOR_VERSION_ROUTE = nameof(PARAMETER_MINOR_VERSION_ROUTE);
    }

    internal static class ParametersLocalController
    {
        public const string SOFTWARE_UPDATE_MSI_FILE_NAME = nameof(SOFTWARE_UPDATE_MSI_FILE_NAME);
        public const string SOFTWARE_UPDATE_ZIP_FILE_NAME = nameof(SOFTWARE_UPDATE_ZIP_FILE_NAME);
    }

    internal static class CLIQLocalManagerAPI
    {
        public const string AvailableWallPlacementData = nameof(AvailableWallPlacementData);
        public const string CLIQBase = nameof(CLIQBase);
        public const string ChangeMKS = nameof(ChangeMKS);
        public const string DeletePendingJobsByReason = nameof(DeletePendingJobsByReason);
        public const string IncrementAA = nameof(IncrementAA);
        public const string InsertControllerJobs = nameof(InsertControllerJobs);
        public const string PutPendingJobsWithErrorOnTimerTick = nameof(PutPendingJobsWithErrorOnTimerTick);
        public const string SendKRL = nameof(SendKRL);
        public const string SetElectronicKey = nameof(SetElectronicKey);
        public const string SetRevalidableKey = nameof(SetRevalidableKey);
    }

    internal static class EndpointRoutes
    {
        internal static class ControllersController
        {
            public const string CLIQ_CONNECT_CONTROLLER_CERTIFICATE_RENEWAL_INFORMATION = nameof(CLIQ_CONNECT_CONTROLLER_CERTIFICATE_RENEWAL_INFORMATION);
            public const string CLIQ_CONNECT_CONTROLLER_UPDATE_FILE_INFORMATION = nameof(CLIQ_CONNECT_CONTROLLER_UPDATE_FILE_INFORMATION);
            public const string CLIQ_LOCAL_MANAGER_CERTIFICATE_RENEW = nameof(CLIQ_LOCAL_MANAGER_CERTIFICATE_RENEW);
            public const string CLIQ_LOCAL_MANAGER_CERTIFICATE_RENEWAL_INFORMATION = nameof(CLIQ_LOCAL_MANAGER_CERTIFICATE_RENEWAL_INFORMATION);
            public const string CLM = nameof(CLM);
            public const string CONTROLLER_INFORMATION_ROUTE_FIRMWARE_VERSION = nameof(CONTROLLER_INFORMATION_ROUTE_FIRMWARE_VERSION);
            public const string DATA_STORAGE_DELETE_JOBS = nameof(DATA_STORAGE_DELETE_JOBS);
        }

        internal static class ControllerInformationController
        {
            public const string CONTROLLERINFORMATION = nameof(CONTROLLERINFORMATION);
            public const string CONTROLLERINFORMATION_STATUS = nameof(CONTROLLERINFORMATION_STATUS);
        }
    }

    internal static class LanguageLabelIDs
    {
        internal static class ProgressMessages
        {
            public const string APPLY_UPDATE_PROGRESS_MESSAGE = nameof(APPLY_UPDATE_PROGRESS_MESSAGE);
            public const string EXTRACT_APT_PACK_PROGRESS_MESSAGE = nameof(EXTRACT_APT_PACK_PROGRESS_MESSAGE);
            public const string PREPARING_SECURITY_UPDATE = nameof(PREPARING_SECURITY_UPDATE);
            public const string PROGRESS_TITLE = nameof(PROGRESS_TITLE);
            public const string UPLOADING_APT_PACK_PROGRESS_MESSAGE = nameof(UPLOADING_APT_PACK_PROGRESS_MESSAGE);
        }
    }

    sealed partial class ControllersService
    {
        /// <summary>
        /// Next summer and winter daylight saving transitions, set by UpdateDSTTransitions.
        /// </summary>
        private DateTime? _nextSummerTransition;
        private DateTime? _nextWinterTransition;

        /// <summary>
        /// Login and logout times sent with the status requests, as a pair.
        /// </summary>
        private DateTime? LoginTimeInDB { get; set; }
        private DateTime? LogoutTimeInDB { get; set; }

        /// <summary>
        /// Nothing in the program records login and logout times, so the selection sends none and
        /// the requests carry only the current time.
        /// </summary>
        private void SetRequestControllerSelection()
        {
            LoginTimeInDB = null;
            LogoutTimeInDB = null;
        }

        private const string REMOTE_CONTROLLER_CLEAR_CACHE = nameof(REMOTE_CONTROLLER_CLEAR_CACHE);
        private const string REMOTE_CONTROLLER_CLEAR_MEMORY = nameof(REMOTE_CONTROLLER_CLEAR_MEMORY);
        private const string REMOTE_CONTROLLER_MANAGEMENT_GET_RENEWAL_INFO = nameof(REMOTE_CONTROLLER_MANAGEMENT_GET_RENEWAL_INFO);
        private const string REMOTE_CONTROLLER_MANAGEMENT_GET_RENEW_PD_CERTIFICATES = nameof(REMOTE_CONTROLLER_MANAGEMENT_GET_RENEW_PD_CERTIFICATES);
        private const string REMOTE_CONTROLLER_MANAGEMENT_GET_WPD_STATUSES = nameof(REMOTE_CONTROLLER_MANAGEMENT_GET_WPD_STATUSES);
        private const string REMOTE_CONTROLLER_MANAGEMENT_LOCK_PD_CERTS = nameof(REMOTE_CONTROLLER_MANAGEMENT_LOCK_PD_CERTS);
        private const string REMOTE_CONTROLLER_MANAGEMENT_LOCK_WPD = nameof(REMOTE_CONTROLLER_MANAGEMENT_LOCK_WPD);
        private const string REMOTE_CONTROLLER_MANAGEMENT_UNLOCK_WPD = nameof(REMOTE_CONTROLLER_MANAGEMENT_UNLOCK_WPD);
        private const string REMOTE_CONTROLLER_MANAGEMENT_URI = nameof(REMOTE_CONTROLLER_MANAGEMENT_URI);
    }
}
