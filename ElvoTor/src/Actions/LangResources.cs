namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by CylinderGroupActions; each key is its own name.
    /// </summary>
    public static class LangResources
    {
        public const string CreateCylinderGroup = nameof(CreateCylinderGroup);
        public const string CylinderGroup = nameof(CylinderGroup);
        public const string CylinderGroupAlreadyExists = nameof(CylinderGroupAlreadyExists);
        public const string CylinderGroupCreated = nameof(CylinderGroupCreated);
        public const string CylinderGroupCreation = nameof(CylinderGroupCreation);
        public const string CylinderGroupEdition = nameof(CylinderGroupEdition);
        public const string CylinderGroupRemoved = nameof(CylinderGroupRemoved);
        public const string CylindersMapping = nameof(CylindersMapping);
        public const string CylintderGroupUpdated = nameof(CylintderGroupUpdated);
        public const string DefaultAccessesSynchronization = nameof(DefaultAccessesSynchronization);
        public const string DeleteCylinderGroup = nameof(DeleteCylinderGroup);
        public const string DeleteCylinderGroupAccessesProcessDescription = nameof(DeleteCylinderGroupAccessesProcessDescription);
        public const string DoYouWantToRemoveCylinderGroup = nameof(DoYouWantToRemoveCylinderGroup);
        public const string ErrorWhenCreatingCylinderGroup = nameof(ErrorWhenCreatingCylinderGroup);
        public const string ErrorWhenEditingCylinderGroup = nameof(ErrorWhenEditingCylinderGroup);
        public const string ErrorWhenRemovingCylinderGroup = nameof(ErrorWhenRemovingCylinderGroup);
        public const string ErrorWhileSynchronizingCylinderGroupsWhenDeletingCylinderGroup = nameof(ErrorWhileSynchronizingCylinderGroupsWhenDeletingCylinderGroup);
        public const string GroupCannotBeRemoved = nameof(GroupCannotBeRemoved);
        public const string MappingCylinders = nameof(MappingCylinders);
        public const string MovingCylindersDown = nameof(MovingCylindersDown);
        public const string ProcessInProgress = nameof(ProcessInProgress);
        public const string ProcessingCylinders = nameof(ProcessingCylinders);
        public const string SynchronizingCylinderGroups = nameof(SynchronizingCylinderGroups);
        public const string SynchronizingObjects = nameof(SynchronizingObjects);
    }
}
