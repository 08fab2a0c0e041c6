/*
 * Finishes an XML import by writing the derived and default records that earlier steps left in
 * AdapterContext and its DataLookups. Save runs one sequence. It checks and stores the system
 * type, writes key line and key group counts, creates an administrator person and a supervisor
 * user with a generated password, adds a default master key hand-out and an access row for every
 * key, and adds one controller. Update runs a different sequence. It adds access entries for
 * extended keys and cylinders, marks keys missing from the import as lost, disables replaced
 * dynamic keys, hands out a new master key and resets every per-system service. All writes go
 * through services and transceivers fetched from ServiceLocator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CustomExceptions.Systems;
using ElvoTor.Context;
using ElvoTor.Utils;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.FileFormats.A2B.Adapters;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.List;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Types.User;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.Users;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.CKeys;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Employees;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using BCrypt.Net;
using ElvoTor.Transceivers;
using ElvoTor.Managers.Logs.LogBusinessMessages.Users;
using ElvoTor.Managers.Logs.LogBusinessMessages.HandOut;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.Logs.LogBusinessMessages.HandIn;

namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// XMLFinalOperationsAdapter
    /// </summary>
    public class XMLFinalOperationsAdapter : XMLAdapterBase
    {
        //----------------------------------------------------------------------
        #region Constructor
        //----------------------------------------------------------------------

        /// <summary>
        /// XMLFinalOperationsAdapter()
        /// </summary>
        public XMLFinalOperationsAdapter(XMLAdapterContext context)
        : base(context)
        {
        }

        #endregion

        //----------------------------------------------------------------------
        #region Methods
        //----------------------------------------------------------------------

        /// <summary>
        /// Save()
        /// </summary>
        public void Save()
        {
            // This method sets the last argument to 0 here and to 1 after the final step, with no
            // progress update between them.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 0);

            // SavePreSystemData goes first, so a None system type throws before any key line,
            // person, user or access record is written.
            SavePreSystemData();
            SavePreKeyLines();
            SavePreKeyGroups();
            // The administrator person gets ID 1 and IDUser 1, and the supervisor user gets ID 1
            // and IDEmployee 1. They are created back to back with these matching fixed IDs, so
            // each refers to the other without any lookup.
            SavePreAdministratorData();
            SavePreUserData();
            SavePreMasterCKeyData();
            SavePreExtendedCKeysData();
            // Adds one controller record with ID 1 and fixed settings for the system.
            SavePostNewDemoData();

            //****************************
            //Set Users Progressive Number
            //****************************

            ServiceLocator.Current.GetService<IUsersService>().Reset(AdapterContext.IDSystem);

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 1);
        }

        /// <summary>
        /// Update()
        /// </summary>
        public void Update()
        {
            // Progress for the update task follows the same pattern as Save: the last argument is
            // 0 before the steps and 1 after them.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, 1, 0);

            SavePreSystemData();
            // Access entries for keys and cylinders listed as extended in DataLookups are written
            // right after the system type is settled.
            SavePostNewSystemData();
            SavePreKeyLines();
            SavePreKeyGroups();
            // SavePreNewCKeysData sets AdapterContext.MasterCKeyChanged when a master key of the
            // system is missing from the import, and SavePreNewMasterCKeyData reads that flag.
            // These two calls must keep this order, because running the second one first would
            // skip the new master hand-out.
            SavePreNewCKeysData();
            SavePostNewDynamicCKeyData();
            SavePreNewMasterCKeyData();
            // Resets the per-system services after every write in this sequence has run.
            SavePostSystemData();

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, 1, 1);
        }

        /// <summary>
        /// Save Pre System Data
        /// </summary>
        private void SavePreSystemData()
        {
            //********************************************
            //Update System Type if there is a type change
            //********************************************

            if (AdapterContext.SystemType == ElvoTor.Types.Systems.SystemType.None)
            {
                // A type of None stops the whole import before anything is written, so no later
                // step runs against a system without a type.
                throw new SystemsImportingSystemTypeNotValidDatabaseException(null);
            }

            ISystemsTransceiver systemsTransceiver = ServiceLocator.Current.GetService<ISystemsTransceiver>();

            // With FirstImport the imported type is always written to the system record. With
            // Extension and Replacement it is written only when it differs from the type of
            // ProgramContext's current system. A mode other than these three leaves the record
            // untouched.
            if (AdapterContext.ImportMode == XMLImportMode.FirstImport)
            {
                AdapterContext.SystemData.Type = AdapterContext.SystemType;
                systemsTransceiver.UpdateSystem(AdapterContext.SystemData);
            }

            if (AdapterContext.ImportMode == XMLImportMode.Extension)
            {
                if (AdapterContext.SystemType != ProgramContext.Current.System.CurrentSystem.Type)
                {
                    AdapterContext.SystemData.Type = AdapterContext.SystemType;
                    systemsTransceiver.UpdateSystem(AdapterContext.SystemData);
                }
            }

            if (AdapterContext.ImportMode == XMLImportMode.Replacement)
            {
                if (AdapterContext.SystemType != ProgramContext.Current.System.CurrentSystem.Type)
                {
                    AdapterContext.SystemData.Type = AdapterContext.SystemType;
                    systemsTransceiver.UpdateSystem(AdapterContext.SystemData);
                }
            }
        }

        /// <summary>
        /// Save before Key Lines
        /// </summary>
        private void SavePreKeyLines()
        {
            //******************
            //Update KeyGroupQty
            //******************

            IKeyLinesTransceiver keyLinesTransceiver = ServiceLocator.Current.GetService<IKeyLinesTransceiver>();

            // The IDs come from the KeyLineKeyGroupsQty lookup, while the KeyLine objects come
            // from ImportedKeyLines. That same imported list serves both loops in this method.
            List<int> keyGroupQtyKeyLineIDs = AdapterContext.DataLookups.KeyLineKeyGroupsQty.Keys.ToList();
            List<KeyLine> keyLinesKeyGroupsQty = AdapterContext.DataLookups.ImportedKeyLines.Values.ToList();

            int keyLinesKeyGroupsQtyCount = keyGroupQtyKeyLineIDs.Count;

            for (int i = 0; i < keyLinesKeyGroupsQtyCount; ++i)
            {
                int currentID = keyGroupQtyKeyLineIDs[i];
                // The TryGetValue result is discarded because currentID was taken from this
                // dictionary's own keys, so the lookup finds its value.
                _ = AdapterContext.DataLookups.KeyLineKeyGroupsQty.TryGetValue(currentID, out int currentKeyLineKeyGroupQty);
                // GetKeyLineByID scans the whole list for each ID. It returns the same object held
                // in ImportedKeyLines, so the new KeyGroupQty is visible through that lookup as
                // well.
                KeyLine existingKeyLine = GetKeyLineByID(keyLinesKeyGroupsQty, currentID);
                existingKeyLine.KeyGroupQty = currentKeyLineKeyGroupQty;
                // Each key line is written here once, and again in the loop below if it also has a
                // mechanical key count.
                keyLinesTransceiver.UpdateKeyLine(existingKeyLine);
            }

            //***********************
            //Update MechanicalKeyQty
            //***********************

            List<int> mechanicalKeyQtyKeyLineIDs = AdapterContext.DataLookups.KeyLineMechanicalKeysQty.Keys.ToList();
            int keyLinesMechanicalKeysQtyCount = mechanicalKeyQtyKeyLineIDs.Count;

            for (int i = 0; i < keyLinesMechanicalKeysQtyCount; ++i)
            {
                int currentID = mechanicalKeyQtyKeyLineIDs[i];
                _ = AdapterContext.DataLookups.KeyLineMechanicalKeysQty.TryGetValue(currentID, out int currentKeyLineMechanicalKeyQty);
                // This searches the same list and gets the same KeyLine instance, so a line found
                // in both lookups is written twice. The second write also carries the KeyGroupQty
                // set above: for example, a line with 3 key groups and 10 mechanical keys ends
                // with both values stored.
                KeyLine existingKeyLine = GetKeyLineByID(keyLinesKeyGroupsQty, currentID);
                existingKeyLine.MechanicalKeyQty = currentKeyLineMechanicalKeyQty;
                keyLinesTransceiver.UpdateKeyLine(existingKeyLine);
            }
        }

        /// <summary>
        /// Save Pre KeyGroups Data
        /// </summary>
        private void SavePreKeyGroups()
        {
            IKeyGroupsTransceiver keyGroupsTransceiver = ServiceLocator.Current.GetService<IKeyGroupsTransceiver>();

            // Mirrors the key line update: the IDs come from KeyGroupElectronicKeysQty, the
            // objects from ImportedKeyGroups, and each matched group gets its ElectronicKeyQty and
            // is written once.
            List<int> KeyGroupsIDs2 = AdapterContext.DataLookups.KeyGroupElectronicKeysQty.Keys.ToList();
            List<KeyGroup> keyGroupsElectronicKeysQty = AdapterContext.DataLookups.ImportedKeyGroups.Values.ToList();

            int keyGroupsElectronicKeysQtyCount = KeyGroupsIDs2.Count;

            for (int i = 0; i < keyGroupsElectronicKeysQtyCount; ++i)
            {
                int currentID = KeyGroupsIDs2[i];
                _ = AdapterContext.DataLookups.KeyGroupElectronicKeysQty.TryGetValue(currentID, out int currentKeyGroupElectronicKeysQty);
                // GetKeyGroupByID scans the imported groups linearly and returns the instance held
                // in ImportedKeyGroups.
                KeyGroup existingKeyGroup = GetKeyGroupByID(keyGroupsElectronicKeysQty, currentID);
                existingKeyGroup.ElectronicKeyQty = currentKeyGroupElectronicKeysQty;
                keyGroupsTransceiver.UpdateKeyGroup(existingKeyGroup);
            }
        }

        /// <summary>
        /// Save Pre Administrator Data
        /// </summary>
        private void SavePreAdministratorData()
        {
            //****************************
            //Create System Administrator
            //****************************

            Person administrator = new();
            // The fixed ID 1 pairs this person with the supervisor user that SavePreUserData
            // creates with ID 1 and IDEmployee 1.
            administrator.IDSystem = AdapterContext.IDSystem;
            administrator.ID = 1;
            administrator.CreationDateTime = DateTime.Now;
            administrator.EmployeeValidDateTime = DateTime.MinValue;
            // First and last name both take the localized administrator text.
            administrator.FirstName = LanguageManager[StringTemplates.Administrator];
            administrator.LastName = LanguageManager[StringTemplates.Administrator];
            administrator.IDUser = 1;
            administrator.Status = PersonStatus.Active;
            administrator.Type = PersonType.Employee;

            ICountersService serviceCounters = ServiceLocator.Current.GetService<ICountersService>();
            // The number is the prefix from GetEmployeeNumberPrefix followed by the next counter
            // value. With the empty prefix and a counter value of 7, the number is "7".
            administrator.Number = GetEmployeeNumberPrefix() + serviceCounters.GetNextEmployeeNumber().ToString();


            IPersonsTransceiver personsTransceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>();
            personsTransceiver.CreatePerson(administrator);

            // The business log entry is written after CreatePerson, so it is logged only if
            // creation returns without throwing.
            LogManager.LogBusiness(new LogBusinessCreateEmployeeMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(administrator)), StringTemplates.BusinessLoggerEmployeeAdded));
        }

        /// <summary>
        /// Gets the employee number prefix.
        /// </summary>
        /// <returns></returns>
        private string GetEmployeeNumberPrefix()
        {
            // Returns an empty prefix, so employee numbers created here consist of the counter
            // value alone.
            return string.Empty;
        }

        /// <summary>
        /// Save Pre User Data
        /// </summary>
        private void SavePreUserData()
        {
            User user = new();
            user.ID = 1;
            user.IDSystem = AdapterContext.IDSystem;
            user.IDEmployee = 1;
            // IDCKey is set to the fixed value 1, not read from AdapterContext.MasterCKey, and the
            // role is Supervisor.
            user.IDCKey = 1;
            user.Name = LanguageManager[StringTemplates.Administrator];
            user.Role = UserRole.Supervisor;
            user.Status = UserStatus.Active;

            IUsersTransceiver usersTransceiver = ServiceLocator.Current.GetService<IUsersTransceiver>();
            usersTransceiver.CreateUser(user);

            LogManager.LogBusiness(new LogBusinessCreateUserMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new UserCustomIDGenerator().GenerateCustomIdentity(user)), StringTemplates.BusinessLoggerUserAdded));

            // The initial password comes from the A2B adapter's generator and is held in a
            // ProtectedString. Only the BCrypt hash is passed to SetUserPassword; the plain value
            // goes to the supervisor password file and the dialog below. BCrypt.HashPassword makes
            // its own salt, so hashing the same password twice gives different strings.
            ProtectedString supervisorPassword = new(SGUFIA2BFinalOperationsAdapter.GenerateInitialPassword());
            ProtectedString hashedPassword = new(BCrypt.Net.BCrypt.HashPassword(supervisorPassword.GetData()));
            usersTransceiver.SetUserPassword(user, hashedPassword);

            SupervisorPasswordFileManager supervisorPasswordFileManager = new SupervisorPasswordFileManager();
            // The file entry is keyed by the system ID, the MKS name from the imported data and
            // the user name, and it receives the plain password.
            supervisorPasswordFileManager.AddSupervisorInfo(user.IDSystem, AdapterContext.Data.MKSInfo.MKSName, user.Name, supervisorPassword);

            // The dialog text is filled with the user name and the plain generated password.
            MessageDialogManager.ShowInformation(string.Format(LanguageManager[StringTemplates.SupervisorPasswordIsCreated], user.Name, supervisorPassword.GetData()));
        }

        /// <summary>
        /// Save Pre Master CKey Data
        /// </summary>
        private void SavePreMasterCKeyData()
        {
            //***********************************
            //Create Default Master CKey HandOut
            //***********************************

            CKey masterCKey = AdapterContext.MasterCKey;
            // The hand-out uses the master key's own IDSystem and ID from
            // AdapterContext.MasterCKey rather than AdapterContext.IDSystem.
            HandOut handOut = ServiceLocator.Current.GetService<IHandOutActions>().CreateDefaultMasterCKeyHandOut(masterCKey.IDSystem, masterCKey.ID);
        }

        /// <summary>
        /// Save extended ckeys data.
        /// </summary>
        private void SavePreExtendedCKeysData()
        {
            //****************
            //Add CKeys Access
            //****************

            ICKeysService ckeysService = ServiceLocator.Current.GetService<ICKeysService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            // Keys and cylinders are read once, before the loops, and the work grows as keys times
            // cylinders. For example, 3 keys and 4 cylinders give 3 CreateAccesses calls, 12
            // SetAccess calls and 3 UpdateAccesses calls.
            ObservableCollection<CKey> cKeys = ckeysService.GetCKeysBySystem(AdapterContext.IDSystem);
            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(AdapterContext.IDSystem);

            int cKeysCount = cKeys.Count;
            int cylindersCount = cylinders.Count;

            for (int i = 0; i < cKeysCount; ++i)
            {
                CKey cKey = cKeys[i];
                // A new accesses object is created for each key and filled for every cylinder
                // before a single UpdateAccesses call writes it.
                Accesses access = accessesService.CreateAccesses(AdapterContext.IDSystem, AccessesKeyType.CKey, cKey.ID);

                for (int j = 0; j < cylindersCount; ++j)
                {
                    Cylinder cylinder = cylinders[j];
                    // Each cylinder's slot in the key's access row is chosen by its AccessesIndex,
                    // and the value for each side comes from GetCKeyAccessSetting.
                    access.SetAccess(cylinder.AccessesIndex, GetCKeyAccessSetting(cKey, cylinder));
                }

                accessesService.UpdateAccesses(access);
            }
        }

        /// <summary>
        /// Gets the access setting of a CKey on a cylinder.
        /// </summary>
        /// <param name="ckey"></param>
        /// <param name="cylinder"></param>
        /// <returns></returns>
        private AccessTypes GetCKeyAccessSetting(CKey ckey, Cylinder cylinder)
        {
            // Both sides start as CKeyOFF and the key access starts as None. Key or cylinder types
            // not listed in the switches below keep these defaults.
            AccessType firstSideAccess = AccessType.CKeyOFF;
            AccessType secondSideAccess = AccessType.CKeyOFF;
            AccessType keyAccess = AccessType.None;

            // Only Master, SubMaster and Normal keys map to an ON value. Any other key type, such
            // as OldMaster, leaves keyAccess as None, so an E_ cylinder then gets (None, None).
            switch (ckey.Type)
            {
                case CKeyType.Master:
                    keyAccess = AccessType.MasterCKeyON;
                    break;

                case CKeyType.SubMaster:
                    keyAccess = AccessType.SubMasterCKeyON;
                    break;

                case CKeyType.Normal:
                    keyAccess = AccessType.NormalCKeyON;
                    break;
            }

            switch (cylinder.Type)
            {
                // These three cylinder types set the first side to None and keep the second side
                // at CKeyOFF whatever the key type, so MM gives (None, CKeyOFF).
                case CylinderType.MM:
                case CylinderType.M_:
                case CylinderType._M:
                    firstSideAccess = AccessType.None;
                    break;

                // Single-sided electronic cylinders put the key's access on the electronic side
                // and set the other side to None: the first side for E_, the second for _E.
                case CylinderType.E_:
                    firstSideAccess = keyAccess;
                    secondSideAccess = AccessType.None;
                    break;

                case CylinderType._E:
                    firstSideAccess = AccessType.None;
                    secondSideAccess = keyAccess;
                    break;

                // EM gives the key access to the first side and CKeyOFF to the second, and ME is
                // the reverse. A Master key on EM yields (MasterCKeyON, CKeyOFF) and on ME yields
                // (CKeyOFF, MasterCKeyON).
                case CylinderType.EM:
                    firstSideAccess = keyAccess;
                    secondSideAccess = AccessType.CKeyOFF;
                    break;

                case CylinderType.ME:
                    firstSideAccess = AccessType.CKeyOFF;
                    secondSideAccess = keyAccess;
                    break;

                // EE puts the key access on both sides, so a Normal key yields (NormalCKeyON,
                // NormalCKeyON).
                case CylinderType.EE:
                    firstSideAccess = keyAccess;
                    secondSideAccess = keyAccess;
                    break;
            }

            // The pair is built with the first side before the second, matching the order the
            // cases fill them.
            return new AccessTypes(firstSideAccess, secondSideAccess);
        }

        /// <summary>
        /// Gets the key line by ID.
        /// </summary>
        /// <param name="keyLines"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private KeyLine GetKeyLineByID(List<KeyLine> keyLines, int id)
        {
            // Linear scan that returns the first key line with a matching ID, or null when none
            // matches.
            int count = keyLines.Count;
            for (int i = 0; i < count; ++i)
            {
                if (keyLines[i].ID == id)
                {
                    return keyLines[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the key group by ID.
        /// </summary>
        /// <param name="keyGroups"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private KeyGroup GetKeyGroupByID(List<KeyGroup> keyGroups, int id)
        {
            // Same linear scan for key groups: returns the first match, or null.
            int count = keyGroups.Count;
            for (int i = 0; i < count; ++i)
            {
                if (keyGroups[i].ID == id)
                {
                    return keyGroups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Save Post System Data.
        /// </summary>
        private void SavePostSystemData()
        {
            // Calls Reset for the system on each service in this fixed order. Some services take a
            // second bool argument, passed as true or false as written; its meaning is defined by
            // each service.
            ServiceLocator.Current.GetService<IUsersService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<ICKeysService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<ICKeyTasksService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IPersonsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<ICylindersService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<ICylinderGroupsService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<ICylinderListService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IKeyLinesService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IMechanicalKeysService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IKeyGroupsService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IElectronicKeysService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IKeyListService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IKeysInPossessionListService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IDynamicKeyJobsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(AdapterContext.IDSystem, true);
            // The two lockchart refresh messages are processed only after both lockchart services
            // have been reset.
            ServiceLocator.Current.GetService<IMessageManager>().Process(new RefreshListLockchartMessage());
            ServiceLocator.Current.GetService<IMessageManager>().Process(new RefreshCylinderListLockchartMessage());
            ServiceLocator.Current.GetService<IRemotePDsService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IAccessesService>().Reset(AdapterContext.IDSystem, false);
            ServiceLocator.Current.GetService<IHandOutsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IHandInsService>().Reset(AdapterContext.IDSystem);
            // The hand-in and hand-out key list services get KeySelected instead of a Reset call.
            ServiceLocator.Current.GetService<IKeyListHandInService>().KeySelected();
            ServiceLocator.Current.GetService<IKeyListHandOutService>().KeySelected();
            ServiceLocator.Current.GetService<IAuditTrailCylindersService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IAuditTrailKeysService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IEventsImportCreationService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IEventsStatusChangeService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IEventsAccessChangeService>().Reset(AdapterContext.IDSystem);
            
            // The two firmware upgrade session services are the last to be reset.
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsService>().Reset(AdapterContext.IDSystem);
        }

        #region New CKeys

        /// <summary>
        /// SavePreNewCKeysData()
        /// </summary>
        private void SavePreNewCKeysData()
        {
            // Every key already stored for the system is checked against the imported keys. A key
            // not found there is changed below; a found key is left as it is.
            ICKeysService ckeysService = ServiceLocator.Current.GetService<ICKeysService>();
            ObservableCollection<CKey> ckeys = ckeysService.GetCKeysBySystem(AdapterContext.IDSystem);
            List<CKey> newCKeys = AdapterContext.DataLookups.ImportedCKeys.Values.ToList();
            int ckeysCount = ckeys.Count;

            for (int i = 0; i < ckeysCount; ++i)
            {
                CKey ckey = ckeys[i];

                // ExistsNewCKey matches on the CLIQGroup and CLIQUID pair, not on the database ID.
                if (!ExistsNewCKey(newCKeys, ckey.CLIQGroup, ckey.CLIQUID))
                {
                    bool lostKey = false;

                    // These checks run one after another on the same key. Each branch that changes
                    // Type sets it to OldMaster, so a key handled by one branch no longer matches
                    // the later ones. Only this Master branch sets MasterCKeyChanged.
                    if (ckey.Type == CKeyType.Master)
                    {
                        ckey.Type = CKeyType.OldMaster;
                        ckey.Status = CKeyStatus.Lost;
                        lostKey = true;
                        AdapterContext.MasterCKeyChanged = true;
                    }

                    // A Replacement key becomes a lost OldMaster but gets no substitute hand-in,
                    // because lostKey stays false.
                    if (ckey.Type == CKeyType.Replacement)
                    {
                        ckey.Type = CKeyType.OldMaster;
                        ckey.Status = CKeyStatus.Lost;
                    }

                    // A SubMaster key always becomes a lost OldMaster and needs a substitute
                    // hand-in only if it was handed out. A Normal key keeps its type and follows
                    // the same hand-in rule.
                    if (ckey.Type == CKeyType.SubMaster)
                    {
                        if (ckey.Status == CKeyStatus.HandedOut)
                        {
                            lostKey = true;
                        }

                        ckey.Type = CKeyType.OldMaster;
                        ckey.Status = CKeyStatus.Lost;
                    }

                    if (ckey.Type == CKeyType.Normal)
                    {
                        if (ckey.Status == CKeyStatus.HandedOut)
                        {
                            lostKey = true;
                        }

                        ckey.Status = CKeyStatus.Lost;
                    }

                    // The key is written once with its new type and status, then again below after
                    // the hand-in fields may have been set.
                    ckeysService.UpdateCKey(ckey);

                    if (lostKey)
                    {
                        // CreateLostKeySubstituteHandIn reads ckey.IDUser and ckey.IDHandOut, so
                        // it must run before IDUser is cleared on the next line.
                        HandIn handIn = CreateLostKeySubstituteHandIn(ckey);

                        ckey.IDUser = 0;
                        ckey.IDHandIn = handIn.ID;
                    }

                    ckeysService.UpdateCKey(ckey);

                    // The flag is not cleared in this loop. Once it is true, the current missing
                    // key and every missing key after it are passed to DisableDynamicKey.
                    if (AdapterContext.MasterCKeyChanged)
                    {
                        DisableDynamicKey(ckey);
                    }
                }
            }
        }

        /// <summary>
        /// Exists the new CKey.
        /// </summary>
        /// <param name="newCKeys"></param>
        /// <param name="cliqGroup"></param>
        /// <param name="cliqUID"></param>
        /// <returns></returns>
        private bool ExistsNewCKey(List<CKey> newCKeys, int cliqGroup, int cliqUID)
        {
            // A match needs both values to agree: a key with group 2 and UID 5 matches an imported
            // (2, 5) but not (2, 6) or (3, 5).
            int count = newCKeys.Count;
            for (int i = 0; i < count; ++i)
            {
                if (newCKeys[i].CLIQGroup == cliqGroup)
                {
                    if (newCKeys[i].CLIQUID == cliqUID)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the lost key sustitute hand in.
        /// </summary>
        /// <param name="lostCKey"></param>
        /// <returns></returns>
        private HandIn CreateLostKeySubstituteHandIn(CKey lostCKey)
        {
            HandIn substituteHandIn = new HandIn();
            ISystemCountersService serviceSystemCounter = ServiceLocator.Current.GetService<ISystemCountersService>();
            // The next hand-in ID is taken from the system counters, and UpdateSystemCounters is
            // called right after, before the hand-in itself is created.
            substituteHandIn.ID = serviceSystemCounter.GetNextIDHandIn(lostCKey.IDSystem);
            serviceSystemCounter.UpdateSystemCounters();
            // The hand-in is linked to the lost key's current IDHandOut.
            substituteHandIn.IDHandOut = lostCKey.IDHandOut;
            substituteHandIn.CreationDateTime = DateTime.Now;
            substituteHandIn.IDSystem = lostCKey.IDSystem;

            IHandInsService serviceHandIns = ServiceLocator.Current.GetService<IHandInsService>();
            serviceHandIns.CreateHandIn(substituteHandIn);

            IUsersService serviceUsers = ServiceLocator.Current.GetService<IUsersService>();
            // The user found by the key's IDUser has IDCKey cleared to 0. This works only while
            // the key still carries that IDUser, which the caller keeps until this method returns.
            User user = serviceUsers.GetUserByID(AdapterContext.IDSystem, lostCKey.IDUser);
            user.IDCKey = 0;
            serviceUsers.UpdateUser(user);

            LogManager.LogBusiness(new LogBusinessHandInCKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandInCKeyCustomIDGenerator().GenerateCustomIdentity(lostCKey, user)), StringTemplates.BusinessLoggerHandInCKeyAltered));

            // Returned so the caller can store its ID on the key as IDHandIn.
            return substituteHandIn;
        }

        /// <summary>
        /// Disables the dynamic key.
        /// </summary>
        /// <param name="ckey"></param>
        private void DisableDynamicKey(CKey ckey)
        {
            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
            ICLIQAPITransceiver cliqApiTransceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
            // The system key is found by the key's CLIQGroup and CLIQUID. It then gets three calls
            // in this order: DisableSystemKey, ReplaceMasterCKey and DeleteCryptoKeysBySystemKey.
            var dynamicSystemKey = cliqAPI.SystemKeys.GetSystemKey(AdapterContext.IDSystem, ckey.CLIQGroup, ckey.CLIQUID);

            cliqApiTransceiver.DisableSystemKey(dynamicSystemKey.IDSystem, dynamicSystemKey.IDSystemKey);
            cliqApiTransceiver.ReplaceMasterCKey(dynamicSystemKey.IDSystem, dynamicSystemKey.IDSystemKey);
            cliqApiTransceiver.DeleteCryptoKeysBySystemKey(dynamicSystemKey.IDSystem, dynamicSystemKey.IDSystemKey);
        }

        /// <summary>
        /// Saves the pre new master ckey data.
        /// </summary>
        private void SavePreNewMasterCKeyData()
        {
            // Runs only when AdapterContext.MasterCKeyChanged is true, which SavePreNewCKeysData
            // sets on finding the old master missing; otherwise nothing is written.
            if (!AdapterContext.MasterCKeyChanged)
            {
                return;
            }

            // Takes the first imported key whose Type is Master; if there is none, the method
            // returns without writing.
            List<CKey> newCKeys = AdapterContext.DataLookups.ImportedCKeys.Values.ToList();
            int cKeysCount = newCKeys.Count;
            CKey ckey = null;

            for (int i = 0; i < cKeysCount; ++i)
            {
                if (newCKeys[i].Type == CKeyType.Master)
                {
                    ckey = newCKeys[i];
                    break;
                }
            }

            if (ckey == null)
            {
                //Impossible but just to be sure.
                return;
            }

            HandOut handOut = new HandOut();
            handOut.IDSystem = AdapterContext.IDSystem;

            ISystemCountersService serviceSystemCounter = ServiceLocator.Current.GetService<ISystemCountersService>();
            // The hand-out ID comes from the system counters, which are updated before the
            // hand-out is created.
            handOut.ID = serviceSystemCounter.GetNextIDHandOut(AdapterContext.IDSystem);
            serviceSystemCounter.UpdateSystemCounters();

            handOut.KeyType = HandOutKeyType.CKey;
            handOut.IDKey = ckey.ID;
            // The hand-out goes to person 1 as an employee and is recorded under user 1, the fixed
            // IDs that Save gives the administrator person and the supervisor user.
            handOut.IDPerson = 1;
            handOut.PersonType = HandOutPersonType.Employee;
            handOut.IDUser = 1;
            handOut.CreationDateTime = DateTime.Now;
            handOut.HandOutDateTime = handOut.CreationDateTime;
            // HandOutDateTime equals CreationDateTime, and HandInDateTime is set to
            // DateTime.MinValue.
            handOut.HandInDateTime = DateTime.MinValue;
            handOut.HandOutText = LanguageManager[StringTemplates.MasterCKeyImportedFromAnotherDatabase];

            IHandOutsTransceiver handOutsTransceiver = ServiceLocator.Current.GetService<IHandOutsTransceiver>();
            handOutsTransceiver.CreateHandOut(handOut);

            IUsersService serviceUsers = ServiceLocator.Current.GetService<IUsersService>();
            User user = serviceUsers.GetUserByID(AdapterContext.IDSystem, 1);
            // User 1 now points to the new master key, and the key is marked HandedOut to user 1.
            // This is the reverse of what CreateLostKeySubstituteHandIn does for a lost key's
            // user.
            user.IDCKey = ckey.ID;
            serviceUsers.UpdateUser(user);

            ICKeysService serviceCKeys = ServiceLocator.Current.GetService<ICKeysService>();
            ckey.Status = CKeyStatus.HandedOut;
            ckey.IDUser = 1;
            serviceCKeys.UpdateCKey(ckey);

            LogManager.LogBusiness(new LogBusinessHandOutCKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandOutCKeyCustomIDGenerator().GenerateCustomIdentity(ckey, user)), StringTemplates.BusinessLoggerHandOutCKeyAltered));
        }

        #endregion

        /// <summary>
        /// SavePostNewSystemData()
        /// </summary>
        private void SavePostNewSystemData()
        {
            ICKeysTransceiver ckeysTransceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            // Runs in two phases. First, every extended key gets a new access row covering all
            // cylinders of the system. Then every extended cylinder is set in the access rows of
            // all keys of the system.
            int extendedCKeysCount = AdapterContext.DataLookups.ExtendedCKeys.Count;
            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(AdapterContext.IDSystem);
            List<CKey> extendedCKeys = AdapterContext.DataLookups.ExtendedCKeys.Values.ToList();
            int cylindersCount = cylinders.Count;

            for (int i = 0; i < extendedCKeysCount; ++i)
            {
                CKey ckey = extendedCKeys[i];
                // Each extended key gets a freshly created accesses object, which is written once
                // after all cylinders are filled in.
                Accesses access = accessesService.CreateAccesses(AdapterContext.IDSystem, AccessesKeyType.CKey, ckey.ID);

                for (int j = 0; j < cylindersCount; ++j)
                {
                    Cylinder cylinder = cylinders[j];
                    access.SetAccess(cylinder.AccessesIndex, GetCKeyAccessSetting(ckey, cylinder));
                }

                accessesService.UpdateAccesses(access);
            }

            int extendedCylindersCount = AdapterContext.DataLookups.ExtendedCylinders.Count;
            // The key list for the second phase is read through the transceiver after the first
            // phase has written its rows.
            ObservableCollection<CKey> ckeys = ckeysTransceiver.GetCKeysBySystem(AdapterContext.IDSystem);
            List<Cylinder> extendedCylinders = AdapterContext.DataLookups.ExtendedCylinders.Values.ToList();
            int ckeysCount = ckeys.Count;

            for (int i = 0; i < extendedCylindersCount; ++i)
            {
                Cylinder cylinder = extendedCylinders[i];

                // Each key and cylinder pair gets its own UpdateAccesses call, so 2 extended
                // cylinders and 10 keys give up to 20 writes. GetCKeyAccessSetting depends only on
                // the two types, so a pair already set in the first phase gets the same value
                // again.
                for (int j = 0; j < ckeysCount; ++j)
                {
                    CKey ckey = ckeys[j];
                    Accesses access = accessesService.GetAccessesByID(AdapterContext.IDSystem, AccessesKeyType.CKey, ckey.ID);

                    // A key whose access row is not found (GetAccessesByID returns null) is
                    // skipped for this cylinder.
                    if (access != null)
                    {
                        AccessTypes accessType = GetCKeyAccessSetting(ckey, cylinder);
                        access.SetAccess(cylinder.AccessesIndex, accessType);

                        accessesService.UpdateAccesses(access);
                    }
                }
            }
        }

        //----------------------------------------------------------------------
        #region Event Operations
        //----------------------------------------------------------------------

        /// <summary>
        /// SavePostNewDynamicCKeyData()
        /// </summary>
        private void SavePostNewDynamicCKeyData()
        {
            // Only Replacement imports continue past this check.
            if (AdapterContext.ImportMode != XMLImportMode.Replacement)
            {
                return;
            }

            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
            ICLIQAPITransceiver cliqApiTransceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
            // The system key matching AdapterContext.ReplacedCKey by CLIQGroup and CLIQUID gets
            // the same disable, replace and delete calls, in the same order, as in
            // DisableDynamicKey.
            var systemKey = cliqAPI.SystemKeys.GetSystemKey(AdapterContext.IDSystem, AdapterContext.ReplacedCKey.CLIQGroup, AdapterContext.ReplacedCKey.CLIQUID);

            cliqApiTransceiver.DisableSystemKey(systemKey.IDSystem, systemKey.IDSystemKey);
            cliqApiTransceiver.ReplaceMasterCKey(systemKey.IDSystem, systemKey.IDSystemKey);
            cliqApiTransceiver.DeleteCryptoKeysBySystemKey(systemKey.IDSystem, systemKey.IDSystemKey);
        }

        #endregion

        //--------------------------------------------------------------------------------------------------------------
        #region Demo Data Operations
        //--------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// SavePostNewDemoData()
        /// </summary>
        private void SavePostNewDemoData()
        {
            // Creates one controller with ID 1 for the system, with a fixed name and port, empty
            // marking and IP address, and UseCustomIP set to false.
            Controller controller = new Controller();
            controller.ID = 1;
            controller.IDSystem = AdapterContext.IDSystem;
            controller.Name = "BFG112";
            controller.Marking = "";
            controller.IPAddress = "";
            controller.Port = "52200";
            controller.UseCustomIP = false;

            IControllersTransceiver controllersTransceiver = ServiceLocator.Current.GetService<IControllersTransceiver>();
            controllersTransceiver.CreateController(controller);
        }

        #endregion
        #endregion
    }
}
