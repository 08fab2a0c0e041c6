/*
 * Collects the sections of one SGUFI import in a single in-memory object, with one member per
 * section. Sections that occur once hold a single object behind a read-write property. Sections
 * that can repeat are lists, each created once in the constructor and exposed through a
 * getter-only property, so callers fill them with Add rather than replacing them. The constructor
 * builds every member up front, so a new instance starts with no null section and no null list. A
 * lookups object sits beside the section data and is left out of XML serialization.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Lookups;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogFamilies;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeysMissingWithTasks;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeysNotInCyl;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogHeader;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CylGroups;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CylsDoors;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CylsPositions;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Doors;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorByKey;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorByPerson;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorCylPositions;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Downloaders;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.EncryptedFirmwares;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOuts;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricDetails;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricHeader;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Maps;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalKeys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PersonBySystem;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PreviousTaskList;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.RemotePDs;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SecureFwUpgradeLogs;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Schedules;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Company;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemCLIQInfo;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemPersons;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemProducts;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Systems;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsCounters;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemsFreeInfo;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.TaskList;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Security;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    /// <summary>
    /// The XmlIgnore on Lookups only matters when XmlSerializer processes this type. That
    /// serializer needs the public parameterless constructor below. For each list section it reads
    /// the list through the getter and adds items to that existing instance, since there is no
    /// setter to assign a new one.
    /// </summary>
    public class SGUFIImportedData
    {
        /// <summary>
        /// Fields for single-instance sections are not readonly because their properties have
        /// setters, so a caller can swap in a whole new section object after construction. Nothing
        /// here rejects null, so a null assigned through a setter reaches every later reader
        /// unchanged.
        /// </summary>
        private SGUFISectionSystems_1_14 system;
        private SGUFISectionSystemFreeInfo_1_0 systemFreeInfo;
        private SGUFISectionSystemCounters_1_12 systemCounters;
        private SGUFISectionSystemPersons_1_1 systemPersons;
        private SGUFISectionSystemCLIQInfo_1_17 systemCLIQInfo;
        private SGUFISectionCatalogHeader_1_2 catalogHeader;
        /// <summary>
        /// List fields are readonly, so each reference is fixed at construction and every holder of
        /// this instance shares the same list. Items added through CatalogFamilies are therefore
        /// visible to any other code that read the property earlier. Clearing a list is the only
        /// way to empty it, since none has a setter.
        /// </summary>
        private readonly List<SGUFISectionCatalogFamilies_1_1> catalogFamilies;
        private readonly List<SGUFISectionCatalogProducts_1_2> catalogProducts;
        /// <summary>
        /// A single-instance section declared among the list fields; it is read and replaced
        /// through CLIQSecurity, exactly like the system sections above.
        /// </summary>
        private SGUFISectionSecurity_1_0 cliqSecurity;
        private readonly List<SGUFISectionCKeys_1_16> cKeys;
        private readonly List<SGUFISectionMechanicalPositions_1_6> mechanicalPositions;
        private readonly List<SGUFISectionMechanicalKeys_1_5> mechanicalKeys;
        private readonly List<SGUFISectionGroups_1_10> groups;
        private readonly List<SGUFISectionElectronicKeys_1_21> electronicKeys;
        private readonly List<SGUFISectionCylinders_1_20> cylinders;
        private readonly List<SGUFISectionFirmwares_1_15> firmwares;
        private readonly List<SGUFISectionElectronicProducts_1_20> electronicProducts;
        private readonly List<SGUFISectionDownloaders_1_3> downloaders;
        private readonly List<SGUFISectionRemotePDs_1_4> remotePDs;
        private readonly List<SGUFISectionDoors_1_2> doors;
        private readonly List<SGUFISectionCylsDoors_1_0> cylsDoors;
        private readonly List<SGUFISectionCylGroups_1_0> cylsGroups;
        private readonly List<SGUFISectionDoorCylPositions_1_2> doorCylPositions;
        private readonly List<SGUFISectionCylsPositions_1_0> cylsPositions;
        private readonly List<SGUFISectionDoorByKeys_1_2> doorByKey;
        private readonly List<SGUFISectionMaps_1_0> maps;
        private readonly List<SGUFISectionEncryptedFirmwares_1_0> encryptedFirmwares;
        private readonly List<SGUFISectionSystemProducts_1_1> systemProducts;
        private readonly List<SGUFISectionAccesses_1_1> accesses;
        private SGUFISectionCompany_1_1 company;
        private readonly List<SGUFISectionDoorByPersons_1_1> doorByPerson;
        private readonly List<SGUFISectionPersonBySystem_1_0> personBySystem;
        private readonly List<SGUFISectionHandOuts_1_1> handOuts;
        private readonly List<SGUFISectionHandOutsHistoricDetails_1_1> handOutsHistoricDetails;
        private readonly List<SGUFISectionHandOutsHistoricHeader_1_1> handOutsHistoricHeaders;
        private readonly List<SGUFISectionCKeysNotInCyl_1_0> cKeysNotInCylinder;
        private readonly List<SGUFISectionPrevTaskList_1_0> previousTaskLists;
        private readonly List<SGUFISectionTaskList_1_0> taskLists;
        private readonly List<SGUFISectionCKeyMissingWithTasks_1_0> cKeysMissingWithTasks;
        private readonly List<SGUFISectionSchedules_1_1> schedules;
        private readonly List<SGUFISectionWindowSchedules_1_0> windowSchedules;
        private readonly List<SGUFISectionExtSchedules_1_0> extendedSchedules;
        private readonly List<SGUFISectionSecFwUpgLog_1_0> secureFwUpgradeLogs;
        private readonly List<SGUFISectionPersons_1_4> persons;
        /// <summary>
        /// Readonly with no setter, so one lookups object is created per instance and stays
        /// attached to it for the instance's lifetime.
        /// </summary>
        private readonly SGUFIImportedDataLookups lookups;

        /// <summary>
        /// Every field is initialized here with no lazy creation, so property readers need no null
        /// check unless a setter was later given null. No initializer reads another member of this
        /// instance, so the order of these assignments does not change the result.
        /// </summary>
        public SGUFIImportedData()
        {
            lookups = new SGUFIImportedDataLookups();
            // Single-instance sections are assigned through their public properties, while lists
            // go straight to their fields because those have no setters. Both routes store the
            // same reference, since each setter only writes its field.
            System = new SGUFISectionSystems_1_14();
            SystemFreeInfo = new SGUFISectionSystemFreeInfo_1_0();
            SystemCounters = new SGUFISectionSystemCounters_1_12();
            SystemPersons = new SGUFISectionSystemPersons_1_1();
            SystemCLIQInfo = new SGUFISectionSystemCLIQInfo_1_17();
            CatalogHeader = new SGUFISectionCatalogHeader_1_2();
            // Each list starts with Count 0 until something adds to it. A reader can therefore
            // loop over any list section without checking for null; with no doors added, for
            // example, iterating Doors runs zero times.
            catalogFamilies = new List<SGUFISectionCatalogFamilies_1_1>();
            catalogProducts = new List<SGUFISectionCatalogProducts_1_2>();
            cKeys = new List<SGUFISectionCKeys_1_16>();
            mechanicalPositions = new List<SGUFISectionMechanicalPositions_1_6>();
            mechanicalKeys = new List<SGUFISectionMechanicalKeys_1_5>();
            groups = new List<SGUFISectionGroups_1_10>();
            electronicKeys = new List<SGUFISectionElectronicKeys_1_21>();
            cylinders = new List<SGUFISectionCylinders_1_20>();
            // Created in the middle of the list initializations, but it still goes through its
            // property like the other single sections.
            CLIQSecurity = new SGUFISectionSecurity_1_0();
            firmwares = new List<SGUFISectionFirmwares_1_15>();
            electronicProducts = new List<SGUFISectionElectronicProducts_1_20>();
            downloaders = new List<SGUFISectionDownloaders_1_3>();
            remotePDs = new List<SGUFISectionRemotePDs_1_4>();
            doors = new List<SGUFISectionDoors_1_2>();
            cylsDoors = new List<SGUFISectionCylsDoors_1_0>();
            doorCylPositions = new List<SGUFISectionDoorCylPositions_1_2>();
            cylsPositions = new List<SGUFISectionCylsPositions_1_0>();
            doorByKey = new List<SGUFISectionDoorByKeys_1_2>();
            maps = new List<SGUFISectionMaps_1_0>();
            encryptedFirmwares = new List<SGUFISectionEncryptedFirmwares_1_0>();
            systemProducts = new List<SGUFISectionSystemProducts_1_1>();
            accesses = new List<SGUFISectionAccesses_1_1>();
            // Company is the last single-instance section built through a setter. It gets a fresh
            // object like the system sections.
            Company = new SGUFISectionCompany_1_1();
            doorByPerson = new List<SGUFISectionDoorByPersons_1_1>();
            personBySystem = new List<SGUFISectionPersonBySystem_1_0>();
            handOuts = new List<SGUFISectionHandOuts_1_1>();
            handOutsHistoricDetails = new List<SGUFISectionHandOutsHistoricDetails_1_1>();
            handOutsHistoricHeaders = new List<SGUFISectionHandOutsHistoricHeader_1_1>();
            cKeysNotInCylinder = new List<SGUFISectionCKeysNotInCyl_1_0>();
            previousTaskLists = new List<SGUFISectionPrevTaskList_1_0>();
            taskLists = new List<SGUFISectionTaskList_1_0>();
            cKeysMissingWithTasks = new List<SGUFISectionCKeyMissingWithTasks_1_0>();
            schedules = new List<SGUFISectionSchedules_1_1>();
            windowSchedules = new List<SGUFISectionWindowSchedules_1_0>();
            extendedSchedules = new List<SGUFISectionExtSchedules_1_0>();
            secureFwUpgradeLogs = new List<SGUFISectionSecFwUpgLog_1_0>();
            persons = new List<SGUFISectionPersons_1_4>();
            // Created last even though its field is declared next to cylsDoors. Because no
            // initializer depends on another, its position here has no effect.
            cylsGroups = new List<SGUFISectionCylGroups_1_0>();
        }

        /// <summary>
        /// Plain get and set with no checks. Assigning a new value discards the object built in the
        /// constructor, and any code still holding the old reference keeps seeing the old object
        /// and its contents.
        /// </summary>
        public SGUFISectionSystems_1_14 System
        {
            get => system;
            set => system = value;
        }

        public SGUFISectionSystemFreeInfo_1_0 SystemFreeInfo
        {
            get => systemFreeInfo;
            set => systemFreeInfo = value;
        }

        public SGUFISectionSystemCounters_1_12 SystemCounters
        {
            get => systemCounters;
            set => systemCounters = value;
        }

        public SGUFISectionSystemPersons_1_1 SystemPersons
        {
            get => systemPersons;
            set => systemPersons = value;
        }

        public SGUFISectionSystemCLIQInfo_1_17 SystemCLIQInfo
        {
            get => systemCLIQInfo;
            set => systemCLIQInfo = value;
        }

        public SGUFISectionCatalogHeader_1_2 CatalogHeader
        {
            get => catalogHeader;
            set => catalogHeader = value;
        }

        /// <summary>
        /// Returns the same List instance on every call, so changes made through one caller's
        /// reference show up through every other. There is no copy and no read-only wrapper.
        /// </summary>
        public List<SGUFISectionCatalogFamilies_1_1> CatalogFamilies => catalogFamilies;

        public List<SGUFISectionCatalogProducts_1_2> CatalogProducts => catalogProducts;

        /// <summary>
        /// Same unchecked get and set pattern as System. Replacing the value drops the instance
        /// created in the constructor.
        /// </summary>
        public SGUFISectionSecurity_1_0 CLIQSecurity
        {
            get => cliqSecurity;
            set => cliqSecurity = value;
        }

        public List<SGUFISectionCKeys_1_16> CKeys => cKeys;

        public List<SGUFISectionMechanicalPositions_1_6> MechanicalPositions => mechanicalPositions;

        public List<SGUFISectionMechanicalKeys_1_5> MechanicalKeys => mechanicalKeys;

        public List<SGUFISectionGroups_1_10> Groups => groups;

        public List<SGUFISectionElectronicKeys_1_21> ElectronicKeys => electronicKeys;

        /// <summary>
        /// Like the other list sections, this returns the live list, so sorting or removing items
        /// here changes what every later reader of Cylinders sees.
        /// </summary>
        public List<SGUFISectionCylinders_1_20> Cylinders => cylinders;

        public List<SGUFISectionFirmwares_1_15> Firmwares => firmwares;

        public List<SGUFISectionElectronicProducts_1_20> ElectronicProducts => electronicProducts;

        public List<SGUFISectionDownloaders_1_3> Downloaders => downloaders;

        public List<SGUFISectionRemotePDs_1_4> RemotePDs => remotePDs;

        public List<SGUFISectionDoors_1_2> Doors => doors;

        public List<SGUFISectionCylsDoors_1_0> CylsDoors => cylsDoors;

        /// <summary>
        /// Exposes the list the constructor creates last. It behaves the same as the neighbouring
        /// CylsDoors and DoorCylPositions lists despite that different creation point.
        /// </summary>
        public List<SGUFISectionCylGroups_1_0> CylsGroups => cylsGroups;

        public List<SGUFISectionDoorCylPositions_1_2> DoorCylPositions => doorCylPositions;

        public List<SGUFISectionCylsPositions_1_0> CylsPositions => cylsPositions;

        public List<SGUFISectionDoorByKeys_1_2> DoorByKey => doorByKey;

        public List<SGUFISectionMaps_1_0> Maps => maps;

        public List<SGUFISectionEncryptedFirmwares_1_0> EncryptedFirmwares => encryptedFirmwares;

        public List<SGUFISectionSystemProducts_1_1> SystemProducts => systemProducts;

        public List<SGUFISectionAccesses_1_1> Accesses => accesses;

        /// <summary>
        /// Read-write like the system sections. A caller may assign null, and readers of Company
        /// then get null rather than the constructor's default object.
        /// </summary>
        public SGUFISectionCompany_1_1 Company
        {
            get => company;
            set => company = value;
        }

        public List<SGUFISectionDoorByPersons_1_1> DoorByPerson => doorByPerson;

        public List<SGUFISectionPersonBySystem_1_0> PersonBySystem => personBySystem;

        public List<SGUFISectionHandOuts_1_1> HandOuts => handOuts;

        public List<SGUFISectionHandOutsHistoricDetails_1_1> HandOutsHistoricDetails => handOutsHistoricDetails;

        public List<SGUFISectionHandOutsHistoricHeader_1_1> HandOutsHistoricHeaders => handOutsHistoricHeaders;

        /// <summary>
        /// Getter-only list like the rest, so CKeysNotInCylinder can only be filled or emptied in
        /// place, never pointed at a different list.
        /// </summary>
        public List<SGUFISectionCKeysNotInCyl_1_0> CKeysNotInCylinder => cKeysNotInCylinder;

        public List<SGUFISectionPrevTaskList_1_0> PreviousTaskLists => previousTaskLists;

        public List<SGUFISectionTaskList_1_0> TaskLists => taskLists;

        /// <summary>
        /// Returns the shared list instance. Adding entries here does not touch CKeys or TaskLists,
        /// because each section has its own independent list.
        /// </summary>
        public List<SGUFISectionCKeyMissingWithTasks_1_0> CKeysMissingWithTasks => cKeysMissingWithTasks;

        public List<SGUFISectionSchedules_1_1> Schedules => schedules;

        public List<SGUFISectionWindowSchedules_1_0> WindowSchedules => windowSchedules;

        public List<SGUFISectionExtSchedules_1_0> ExtendedSchedules => extendedSchedules;

        public List<SGUFISectionSecFwUpgLog_1_0> SecureFwUpgradeLogs => secureFwUpgradeLogs;

        /// <summary>
        /// The last list section. Like every list here it is non-null from construction and is
        /// changed only through the returned instance.
        /// </summary>
        public List<SGUFISectionPersons_1_4> Persons => persons;

        /// <summary>
        /// XmlSerializer neither writes this property nor tries to read it back. It has no setter
        /// and is built in the constructor, so a deserialized instance gets the fresh lookups
        /// object from the constructor, not any serialized state.
        /// </summary>
        [XmlIgnore]
        public SGUFIImportedDataLookups Lookups => lookups;
    }
}
