namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by EmployeeActions; each key is its own name.
    /// </summary>
    public static class Strings
    {
        public const string CannotDeactivateActiveClearanceUserMessage = nameof(CannotDeactivateActiveClearanceUserMessage);
        public const string CannotDeactivateSupervisorMessage = nameof(CannotDeactivateSupervisorMessage);
        public const string CannotDeleteSupervisorMessage = nameof(CannotDeleteSupervisorMessage);
        public const string ClearanceUserIsInactiveMessage = nameof(ClearanceUserIsInactiveMessage);
        public const string EmployeeActivatedWithSuccess = nameof(EmployeeActivatedWithSuccess);
        public const string EmployeeDeactivatedWithSuccess = nameof(EmployeeDeactivatedWithSuccess);
        public const string EmployeeDeleteQuestion = nameof(EmployeeDeleteQuestion);
        public const string EmployeeDeletedWithSuccess = nameof(EmployeeDeletedWithSuccess);
        public const string EmployeeHasKeysInPossession = nameof(EmployeeHasKeysInPossession);
        public const string EmployeeIsInactiveMessage = nameof(EmployeeIsInactiveMessage);
        public const string EmployeeNotDeletedMessage = nameof(EmployeeNotDeletedMessage);
        public const string EmployeeNotSavedMessage = nameof(EmployeeNotSavedMessage);
        public const string NewEmployeeCreatedWithSuccess = nameof(NewEmployeeCreatedWithSuccess);
        public const string ViewContextMenuEmployeeTitle = nameof(ViewContextMenuEmployeeTitle);
        public const string ViewEmployeeCardTitle = nameof(ViewEmployeeCardTitle);
    }
}
