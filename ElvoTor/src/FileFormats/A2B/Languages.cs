namespace ElvoTor.FileFormats.A2B
{
    /// <summary>
    /// Language keys used by A2BImporter; each key is its own name.
    /// </summary>
    public static class Languages
    {
        public static class ViewSGUFIManager
        {
            public const string A2BNotElvoTorSoftware = nameof(A2BNotElvoTorSoftware);
            public const string A2B_SoftVersionNeedUpdate = nameof(A2B_SoftVersionNeedUpdate);
            public const string Accesses = nameof(Accesses);
            public const string CKeys = nameof(CKeys);
            public const string CKeysMissingWithTasks = nameof(CKeysMissingWithTasks);
            public const string CKeysNotInCylinder = nameof(CKeysNotInCylinder);
            public const string CatalogFamilies = nameof(CatalogFamilies);
            public const string CatalogHeader = nameof(CatalogHeader);
            public const string CatalogProducts = nameof(CatalogProducts);
            public const string Company = nameof(Company);
            public const string Compressing = nameof(Compressing);
            public const string CylinderPositions = nameof(CylinderPositions);
            public const string Cylinders = nameof(Cylinders);
            public const string CylsDoors = nameof(CylsDoors);
            public const string DoorByKey = nameof(DoorByKey);
            public const string DoorByPerson = nameof(DoorByPerson);
            public const string DoorCylPositions = nameof(DoorCylPositions);
            public const string Doors = nameof(Doors);
            public const string Downloaders = nameof(Downloaders);
            public const string ElectronicKeys = nameof(ElectronicKeys);
            public const string ElectronicProducts = nameof(ElectronicProducts);
            public const string EncriptedFirmwares = nameof(EncriptedFirmwares);
            public const string Encrypting = nameof(Encrypting);
            public const string ErrorInSGUFIProcess = nameof(ErrorInSGUFIProcess);
            public const string ExtendedSchedules = nameof(ExtendedSchedules);
            public const string Firmwares = nameof(Firmwares);
            public const string Groups = nameof(Groups);
            public const string HandOuts = nameof(HandOuts);
            public const string HandOutsHistoricDetails = nameof(HandOutsHistoricDetails);
            public const string HandOutsHistoricHeader = nameof(HandOutsHistoricHeader);
            public const string Integrity = nameof(Integrity);
            public const string Maps = nameof(Maps);
            public const string MechanicalKeys = nameof(MechanicalKeys);
            public const string MechanicalPositions = nameof(MechanicalPositions);
            public const string NOTA2BPROTOCOLFILEFORMAT = nameof(NOTA2BPROTOCOLFILEFORMAT);
            public const string Of = nameof(Of);
            public const string OperationCanceled = nameof(OperationCanceled);
            public const string PersonBySystem = nameof(PersonBySystem);
            public const string Persons = nameof(Persons);
            public const string PleaseWait = nameof(PleaseWait);
            public const string PreviousTaskList = nameof(PreviousTaskList);
            public const string ReadingSystem = nameof(ReadingSystem);
            public const string RemotePDs = nameof(RemotePDs);
            public const string Schedules = nameof(Schedules);
            public const string Scrambling = nameof(Scrambling);
            public const string Section = nameof(Section);
            public const string SecureFirmwareUpgradeLogs = nameof(SecureFirmwareUpgradeLogs);
            public const string Security = nameof(Security);
            public const string SoftwareVersionDontMatch = nameof(SoftwareVersionDontMatch);
            public const string SystemCLIQInfo = nameof(SystemCLIQInfo);
            public const string SystemCounters = nameof(SystemCounters);
            public const string SystemFreeInfo = nameof(SystemFreeInfo);
            public const string SystemPersons = nameof(SystemPersons);
            public const string SystemProducts = nameof(SystemProducts);
            public const string SystemToMigrateNotFound = nameof(SystemToMigrateNotFound);
            public const string Systems = nameof(Systems);
            public const string TargetInfoEmptyOrDecypryptionFailed = nameof(TargetInfoEmptyOrDecypryptionFailed);
            public const string TaskList = nameof(TaskList);
            public const string Unknown = nameof(Unknown);
            public const string UnknownProcess = nameof(UnknownProcess);
        }
    }
}
