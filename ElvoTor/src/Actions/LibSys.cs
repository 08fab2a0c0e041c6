namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by MechanicalKeyActions; each key is its own name.
    /// </summary>
    public static class LibSys
    {
        public static class StringTable
        {
            public const string ConfirmationCreateKeyHasBeenCancelled_Key = nameof(ConfirmationCreateKeyHasBeenCancelled_Key);
            public const string DeleteMechanicalKeyQuestion_Key = nameof(DeleteMechanicalKeyQuestion_Key);
            public const string DoYouWantToMarkKeyAsBroken_Key = nameof(DoYouWantToMarkKeyAsBroken_Key);
            public const string DoYouWantToMarkKeyAsLost_Key = nameof(DoYouWantToMarkKeyAsLost_Key);
            public const string ErrorCreatingMechanicalKey_Key = nameof(ErrorCreatingMechanicalKey_Key);
            public const string ErrorDeletingMechanicalKey_Key = nameof(ErrorDeletingMechanicalKey_Key);
            public const string ErrorTheMechanicalKeyHaveBeenCreated_Key = nameof(ErrorTheMechanicalKeyHaveBeenCreated_Key);
            public const string ErrorUpdatingMechanicalKey_Key = nameof(ErrorUpdatingMechanicalKey_Key);
            public const string Error_GenericMessage_Key = nameof(Error_GenericMessage_Key);
            public const string MarkingKeyAsBrokenWasSuccessfully_Key = nameof(MarkingKeyAsBrokenWasSuccessfully_Key);
            public const string MarkingKeyAsLostWasSucessfull_Key = nameof(MarkingKeyAsLostWasSucessfull_Key);
            public const string Message_CreateMultipleMechanicalKey = nameof(Message_CreateMultipleMechanicalKey);
            public const string Message_CreatingMultipleMechanicalKeys = nameof(Message_CreatingMultipleMechanicalKeys);
            public const string ProcedureWasFinishedSuccessfully_Key = nameof(ProcedureWasFinishedSuccessfully_Key);
            public const string Repair_Key = nameof(Repair_Key);
            public const string ReturnToSystemError_Key = nameof(ReturnToSystemError_Key);
            public const string ReturnToSystemQuestion_Key = nameof(ReturnToSystemQuestion_Key);
            public const string ReturnToSystemSuccessful_Key = nameof(ReturnToSystemSuccessful_Key);
            public const string ReturnToSystem_Key = nameof(ReturnToSystem_Key);
            public const string ShowCylinders = nameof(ShowCylinders);
            public const string TheMechanicalKeyHaveBeenDeleted_Key = nameof(TheMechanicalKeyHaveBeenDeleted_Key);
            public const string TitleBrokenNotes = nameof(TitleBrokenNotes);
            public const string TitleKeyCard = nameof(TitleKeyCard);
            public const string TitleOptions = nameof(TitleOptions);
            public const string TitleReturnToSystemOptions = nameof(TitleReturnToSystemOptions);
            public const string Title_Processing = nameof(Title_Processing);
            public const string UpdateStatusReport_Key = nameof(UpdateStatusReport_Key);
        }
    }
}
