using System.Collections.Generic;

namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    /// <summary>
    /// Contains the identification code constants of the supported sections of SGUFI files
    /// </summary>
    public enum SGUFISectionType
    {
        /// <summary>
        /// Represents none catalog section
        /// </summary>
        None = 0,

        /// <summary>
        /// Catalog header section
        /// </summary>
        CatalogHeader = 1,

        /// <summary>
        /// Catalog family section
        /// </summary>
        CatalogFamilies = 4,

        /// <summary>
        /// Catalog products section
        /// </summary>
        CatalogProducts = 5,

        /// <summary>
        /// CKeys section
        /// </summary>
        CKeys = 6,

        /// <summary>
        /// CKeys Not in Cylinders list section
        /// </summary>
        CKeysNotInCylinder = 7,

        /// <summary>
        /// Company Information section
        /// </summary>
        Company = 8,

        /// <summary>
        /// Cylinders section
        /// </summary>
        Cylinders = 10,

        /// <summary>
        /// Cylinders doors information section
        /// </summary>
        CylsDoors = 11,

        /// <summary>
        /// Door / key connectivity section
        /// </summary>
        DoorByKey = 12,

        /// <summary>
        /// Door / person connectivity section
        /// </summary>
        DoorByPerson = 13,

        /// <summary>
        /// Door cylinder positions section
        /// </summary>
        DoorCylPositions = 14,

        /// <summary>
        /// Doors section
        /// </summary>
        Doors = 15,

        /// <summary>
        /// Electronic / mechanical products association section
        /// </summary>
        ElectronicKeys = 16,

        /// <summary>
        /// Electronic Products section
        /// </summary>
        ElectronicProducts = 17,

        /// <summary>
        /// Key lines groups section
        /// </summary>
        Groups = 18,

        /// <summary>
        /// Hand Outs section
        /// </summary>
        HandOuts = 19,

        /// <summary>
        /// Hand Outs historic details section
        /// </summary>
        HandOutsHistoricDetails = 20,

        /// <summary>
        /// Hand Outs historic header section
        /// </summary>
        HandOutsHistoricHeader = 21,

        /// <summary>
        /// Map colors section
        /// </summary>
        Maps = 23,

        /// <summary>
        /// Mechanical keys section
        /// </summary>
        MechanicalKeys = 24,

        /// <summary>
        /// Key cuts section
        /// </summary>
        MechanicalPositions = 25,

        /// <summary>
        /// Persons section
        /// </summary>
        Persons = 26,

        /// <summary>
        /// Previous Job List section
        /// </summary>
        PreviousTaskList = 27,

        /// <summary>
        /// Schedules section
        /// </summary>
        Schedules = 30,

        /// <summary>
        /// Systems section
        /// </summary>
        Systems = 31,

        /// <summary>
        /// Systems free information section
        /// </summary>
        SystemFreeInfo = 32,

        /// <summary>
        /// CLIQ system information section
        /// </summary>
        SystemCLIQInfo = 33,

        /// <summary>
        /// System counters section
        /// </summary>
        SystemCounters = 34,

        /// <summary>
        /// Persons of a given system section
        /// </summary>
        SystemPersons = 35,

        /// <summary>
        /// Job List section
        /// </summary>
        TaskList = 36,

        /// <summary>
        /// Accesses section
        /// </summary>
        Accesses = 38,

        /// <summary>
        /// Security section
        /// </summary>
        Security = 39,

        /// <summary>
        /// Firmware section
        /// </summary>
        Firmwares = 43,

        /// <summary>
        /// System Products (Hardware Platforms and Profiles) section
        /// </summary>
        SystemProducts = 51,

        /// <summary>
        /// Downloaders section
        /// </summary>
        Downloaders = 61,

        /// <summary>
        /// Persons By System section
        /// </summary>
        PersonBySystem = 64,

        /// <summary>
        /// Cylinder positions section
        /// </summary>
        CylsPositions = 65,

        /// <summary>
        /// CKeys missing in the system with associated programming tasks
        /// </summary>
        CKeysMissingWithTasks = 66,

        /// <summary>
        /// Window Schedules section
        /// </summary>
        WindowSchedules = 68,

        /// <summary>
        /// Extended schedules section
        /// </summary>
        ExtendedSchedules = 92,

        /// <summary>
        /// Remote PD's section
        /// </summary>
        RemotePDs = 93,

        /// <summary>
        /// Cylinder groups section
        /// </summary>
        CylGroups = 94,

        /// <summary>
        /// Encrypted Firmwares section
        /// </summary>
        EncryptedFirmwares = 95,

        /// <summary>
        /// Secure Firmware upgrade logs section
        /// </summary>
        SecureFirmwareUpgradeLogs = 96,
    }
}
