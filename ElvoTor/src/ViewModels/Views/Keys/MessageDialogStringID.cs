namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class MessageDialogStringID
    {
        public const string ButtonCancel = "ButtonCancel";
        public const string ErrorProgrammingSchedule = "ErrorProgrammingSchedule";
        public const string ErrorReadingKey = "ErrorReadingKey";
        public const string KeyScheduleUpdatedRemoteMustTouchKeyToActivateIt = "KeyScheduleUpdatedRemoteMustTouchKeyToActivateIt";
        public const string KeyScheduleUpdatedSuccessfully = "KeyScheduleUpdatedSuccessfully";
        public const string ProgrammingKeyScheduleMoreInformationThanSupported = "ProgrammingKeyScheduleMoreInformationThanSupported";
        public const string ProgrammingKeyScheduleSchedule = "ProgrammingKeyScheduleSchedule";
        public const string ProgrammingKeyScheduleSlotsProgress = "ProgrammingKeyScheduleSlotsProgress";
        public const string ProgrammingKeyScheduleTime = "ProgrammingKeyScheduleTime";
        public const string SwitchingBetweenSchedulesModeLooseInformation = "SwitchingBetweenSchedulesModeLooseInformation";
        public const string UpdateSchedulesInformationInRemoteMode = "UpdateSchedulesInformationInRemoteMode";
    }
}
