/*
 * Seeds a freshly imported A2B system with its first records and then clears the cached state of
 * its services. `Save` first creates employee 1 and user 1, which point at each other. User 1 gets
 * a random initial password, stored as a BCrypt hash, recorded by the supervisor password file
 * manager and shown once in a dialog. Next come the master key hand-out, a default access matrix
 * for every key against every cylinder, and a default controller. Imported per-key, per-cylinder
 * states then overwrite single cells of that matrix. Last, every system-scoped service is reset
 * for `AdapterContext.IDSystem`. All inputs come from the shared `AdapterContext` supplied to the
 * base class.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeysNotInCyl;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Employees;
using ElvoTor.Managers.Logs.LogBusinessMessages.Users;
using ElvoTor.Messages.List;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.User;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.Users;
using System;
using System.Collections.ObjectModel;
using BCrypt.Net;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Final stage of an A2B import; it holds no state of its own and reads everything it needs
    /// from the adapter context passed to the base constructor.
    /// </summary>
    public class SGUFIA2BFinalOperationsAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BFinalOperationsAdapter(SGUFIAdapterContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The order matters: `SaveCKeyCylinderAccesses` loads the `Accesses` objects that
        /// `SaveDefaultAccesses` created, so it must run after it, and `Reset` runs last so
        /// services drop state cached before these writes.
        /// </summary>
        public void Save()
        {
            // Reports progress as 0 of 1 steps here and 1 of 1 at the end, so the bar shows only
            // started and finished for the whole save.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);

            // The employee is created with `IDUser` 1 and the user with `IDEmployee` 1, so this
            // pair of calls creates two records that reference each other.
            SaveEmployee();
            SaveUser();
            SaveMasterCKeyHandOut();
            SaveDefaultAccesses();

            // Writes a single controller record with ID 1 for this system; nothing else in this
            // method depends on it.
            SaveController();

            SaveCKeyCylinderAccesses();

            // Clears the state held by the services for this system after all the writes above.
            Reset();

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 1);
        }

        // 1. Creates an employee to be tied to the default manager user.
        private void SaveEmployee()
        {
            // Every field is fixed except the system ID, the creation time and the number, so each
            // import creates the same employee with ID 1.
            Person employee = new Person();
            employee.IDSystem = AdapterContext.IDSystem;
            employee.ID = 1;
            employee.CreationDateTime = DateTime.Now;
            // `DateTime.MinValue` is stored as the employee validity time rather than a real date.
            employee.EmployeeValidDateTime = DateTime.MinValue;
            employee.FirstName = LanguageManager[452622];
            employee.LastName = LanguageManager[452622];
            employee.IDUser = 1;
            employee.Status = PersonStatus.Active;
            employee.Type = PersonType.Employee;

            ICountersService countersService = ServiceLocator.Current.GetService<ICountersService>();
            // The number is built by joining strings, not by adding numbers: with prefix "0" and a
            // next counter value of 7 it becomes "07". Each call also advances the shared employee
            // counter.
            employee.Number = GetFirstEmployeeNumber() + countersService.GetNextEmployeeNumber().ToString();

            ServiceLocator.Current.GetService<ElvoTor.Transceivers.Interfaces.IPersonsTransceiver>().CreatePerson(employee);

            // Writes a business log entry tagged "via A2B", with an identity produced from the
            // saved employee by `EmployeeCustomIDGenerator`.
            LogManager.LogBusiness(new LogBusinessCreateEmployeeMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(employee)), "via A2B"));
        }

        /// <summary>
        /// Returns the constant prefix that `SaveEmployee` puts before the counter value.
        /// </summary>
        private string GetFirstEmployeeNumber()
        {
            return "0";
        }

        private void SaveUser()
        {
            // The supervisor user has ID 1 and is linked to employee 1 and to CKey 1.
            User manager = new User();
            manager.ID = 1;
            manager.IDSystem = AdapterContext.IDSystem;
            manager.IDEmployee = 1;
            manager.IDCKey = 1;
            manager.Name = LanguageManager[452622];
            manager.Role = UserRole.Supervisor;
            manager.Status = UserStatus.Active;

            ServiceLocator.Current.GetService<ElvoTor.Transceivers.Interfaces.IUsersTransceiver>().CreateUser(manager);

            LogManager.LogBusiness(new LogBusinessCreateUserMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new UserCustomIDGenerator().GenerateCustomIdentity(manager)), "via A2B"));

            // The plain password is kept only inside a `ProtectedString`; the user record receives
            // the BCrypt hash. BCrypt adds its own salt, so hashing the same password twice gives
            // different strings.
            ProtectedString randomPasswordProtectedString = new ProtectedString(GenerateInitialPassword());
            ProtectedString usersTransceiverProtectedPassword = new ProtectedString(BCrypt.Net.BCrypt.HashPassword(randomPasswordProtectedString.GetData()));
            // The password is set after `CreateUser`, because `SetUserPassword` takes the user
            // object that was just created.
            ServiceLocator.Current.GetService<ElvoTor.Transceivers.Interfaces.IUsersTransceiver>().SetUserPassword(manager, usersTransceiverProtectedPassword);

            SupervisorPasswordFileManager supervisorPasswordFileManager = new SupervisorPasswordFileManager();
            // Records the system ID, the MKS value from the context, the user name and the plain
            // password through the supervisor password file manager.
            supervisorPasswordFileManager.AddSupervisorInfo(manager.IDSystem, AdapterContext.MKS, manager.Name, randomPasswordProtectedString);

            // Shows the user name and the plain password in an information dialog built from a
            // localized format string.
            MessageDialogManager.ShowInformation(string.Format(LanguageManager[1295933], manager.Name, randomPasswordProtectedString.GetData()));
        }

        /// <summary>
        /// Builds 12 characters from a 57-character alphabet with no I, O or l and no 0 or 1. For
        /// each character it draws four random bytes, reads them as a uint and takes the remainder
        /// by 57. For example, a value of 100 gives 100 % 57 = 43, which is the 'u' in the
        /// lowercase run. It is internal static, so other code in the assembly can call it without
        /// an adapter.
        /// </summary>
        internal static string GenerateInitialPassword()
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";
            char[] password = new char[12];
            byte[] buffer = new byte[4];
            using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                for (int i = 0; i < password.Length; i++)
                {
                    // Draws a fresh set of four bytes for each character, so no two positions
                    // share random input.
                    rng.GetBytes(buffer);
                    uint value = BitConverter.ToUInt32(buffer, 0);
                    password[i] = chars[(int)(value % (uint)chars.Length)];
                }
            }
            return new string(password);
        }

        private void SaveMasterCKeyHandOut()
        {
            // Passes the system ID and ID of the context's master CKey to the hand-out actions,
            // which create the default hand-out for that key.
            CKey defaultMasterCKey = AdapterContext.MasterCKey;
            HandOut emphandout = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IHandOutActions>().CreateDefaultMasterCKeyHandOut(defaultMasterCKey.IDSystem, defaultMasterCKey.ID);
        }

        /// <summary>
        /// Each listed service is reset for this system. Some calls pass a boolean flag as well,
        /// with the same values here as in `SaveDefaultAccesses` for the services used in both.
        /// </summary>
        private void Reset()
        {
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
            ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(AdapterContext.IDSystem, false);
            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(AdapterContext.IDSystem, false);
            // Sent right after the key and cylinder lockchart lists are reset, so anything
            // listening redraws from the reset state.
            ServiceLocator.Current.GetService<ElvoTor.Managers.Messages.Interfaces.IMessageManager>().Process<RefreshListLockchartMessage>(new RefreshListLockchartMessage());
            ServiceLocator.Current.GetService<IRemotePDsService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IAccessesService>().Reset(AdapterContext.IDSystem, false);
            ServiceLocator.Current.GetService<IHandOutsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IHandInsService>().Reset(AdapterContext.IDSystem);
            // The hand-in and hand-out key lists are updated by calling `KeySelected`; that method
            // takes no system ID.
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
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsService>().Reset(AdapterContext.IDSystem);
        }

        /// <summary>
        /// Writes the starting access matrix: one `Accesses` record per CKey, with a cell for every
        /// cylinder group and every cylinder, addressed by each entity's `AccessesIndex`.
        /// </summary>
        private void SaveDefaultAccesses()
        {
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            // The CKeys service is reset before its list is read, and the cylinders service is
            // reset before its list is read.
            cKeysService.Reset(AdapterContext.IDSystem);
            // works better with false but with advantage step is needed at the begining of the program
            accessesService.Reset(AdapterContext.IDSystem, false);

            ObservableCollection<CKey> cKeys = cKeysService.GetCKeysBySystem(AdapterContext.IDSystem);
            cylindersService.Reset(AdapterContext.IDSystem, true);
            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(AdapterContext.IDSystem);
            ObservableCollection<CylinderGroup> cylinderGroups = cylinderGroupsService.GetCylinderGroupsBySystem(AdapterContext.IDSystem);

            // Counts are read once, so each loop uses the lengths of the lists as they were
            // fetched.
            int nCKeys = cKeys.Count;
            int nCylinderGroups = cylinderGroups.Count;
            int nCylinders = cylinders.Count;
            for (int i = 0; i < nCKeys; i++)
            {
                CKey c = cKeys[i];
                // Creates the record for this key; it is saved through `UpdateAccesses` only after
                // all its cells are set.
                Accesses accesses = accessesService.CreateAccesses(AdapterContext.IDSystem, AccessesKeyType.CKey, c.ID);

                //CylinderGroups
                for (int j = 0; j < nCylinderGroups; j++)
                {
                    CylinderGroup cg = cylinderGroups[j];
                    // Every cylinder group cell starts as (Disabled, None) for every key.
                    accesses.SetAccess(cg.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                }

                //Cylinders
                for (int j = 0; j < nCylinders; j++)
                {
                    Cylinder vc = cylinders[j];
                    // Each cylinder cell is first set to (None, None).
                    accesses.SetAccess(vc.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                }

                //Cylinders
                for (int j = 0; j < nCylinders; j++)
                {
                    Cylinder vc = cylinders[j];
                    // Each cylinder cell is then set to the default pair from
                    // `GetDefaultAccessForCKeyCylinder`; this later value is the one that is
                    // saved.
                    accesses.SetAccess(vc.AccessesIndex, GetDefaultAccessForCKeyCylinder(c, vc));
                }

                accessesService.UpdateAccesses(accesses);
            }
        }

        private void SaveController()
        {
            // Default controller with ID 1, empty IP address and marking, port "5000" and
            // `UseCustomIP` off.
            Controller controller = new Controller();
            controller.ID = 1;
            controller.IDSystem = AdapterContext.IDSystem;
            controller.Name = "Default";
            controller.Marking = "";
            controller.IPAddress = "";
            controller.Port = "5000";
            controller.UseCustomIP = false;

            ServiceLocator.Current.GetService<ElvoTor.Transceivers.Interfaces.IControllersTransceiver>().CreateController(controller);
        }

        /// <summary>
        /// Returns the two access slots for one key on one cylinder. Master, SubMaster and Normal
        /// keys map to their own ON type; any other key type leaves the ON value as None. For
        /// example, a Normal key on an EM cylinder gives (NormalCKeyON, CKeyOFF). Cylinder types
        /// not listed keep the starting (CKeyOFF, CKeyOFF).
        /// </summary>
        private AccessTypes GetDefaultAccessForCKeyCylinder(CKey cKey, Cylinder cylinder)
        {
            AccessType accessType1 = AccessType.CKeyOFF;
            AccessType accessType2 = AccessType.CKeyOFF;
            AccessType cKeyOnAccessType = AccessType.None;

            switch (cKey.Type)
            {
                case CKeyType.Master:
                    cKeyOnAccessType = AccessType.MasterCKeyON;
                    break;
                case CKeyType.SubMaster:
                    cKeyOnAccessType = AccessType.SubMasterCKeyON;
                    break;
                case CKeyType.Normal:
                    cKeyOnAccessType = AccessType.NormalCKeyON;
                    break;
            }

            switch (cylinder.Type)
            {
                // These cylinder types get (None, None) in both slots, whatever the key type.
                case CylinderType.None:
                case CylinderType.MM:
                case CylinderType.M_:
                case CylinderType._M:
                    accessType1 = AccessType.None;
                    accessType2 = AccessType.None;
                    break;
                case CylinderType.E_:
                    accessType1 = cKeyOnAccessType;
                    accessType2 = AccessType.None;
                    break;
                case CylinderType._E:
                    accessType1 = AccessType.None;
                    accessType2 = cKeyOnAccessType;
                    break;
                // For EM and ME, the slot holding the E gets the key's ON type and the other slot
                // gets CKeyOFF. For E_ and _E, the other slot gets None instead.
                case CylinderType.EM:
                    accessType1 = cKeyOnAccessType;
                    accessType2 = AccessType.CKeyOFF;
                    break;
                case CylinderType.ME:
                    accessType1 = AccessType.CKeyOFF;
                    accessType2 = cKeyOnAccessType;
                    break;
                case CylinderType.EE:
                    accessType1 = cKeyOnAccessType;
                    accessType2 = cKeyOnAccessType;
                    break;
            }

            return new AccessTypes(accessType1, accessType2);
        }

        /// <summary>
        /// Applies each imported CKeys-not-in-cylinder record on top of the defaults. The record's
        /// old key and cylinder IDs are translated to the new entities through the lookup
        /// dictionaries built during import, and the state code decides the new cell value.
        /// </summary>
        private void SaveCKeyCylinderAccesses()
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            for (int i = 0, iLen = AdapterContext.ImportedData.CKeysNotInCylinder.Count; i < iLen; i++)
            {
                SGUFISectionCKeysNotInCyl_1_0 a2bCKeys = AdapterContext.ImportedData.CKeysNotInCylinder[i];
                int oldIDCKey = a2bCKeys.PIDCKey;
                CKey cKey;
                bool haveCKey = AdapterContext.ImportedData.Lookups.DictionaryOldIDCKeys.TryGetValue(oldIDCKey, out cKey);

                int oldIDCylinder = a2bCKeys.PIDCyl;
                Cylinder cylinder;
                bool haveCylinder = AdapterContext.ImportedData.Lookups.DictionaryOldIDCylinders.TryGetValue(oldIDCylinder, out cylinder);

                // A record is skipped when either old ID is missing from its dictionary, because
                // `TryGetValue` then sets the out value to null.
                if (cKey != null && cylinder != null)
                {
                    //Retrieve the type according to XML
                    Accesses accesses = accessesService.GetAccessesByID(AdapterContext.IDSystem, AccessesKeyType.CKey, cKey.ID);
                    AccessTypes accessTypes = GetAccessTypeForXState(cKey, cylinder, a2bCKeys.XState);
                    // Only the one cylinder cell is replaced; every other cell keeps its default,
                    // and the record is saved straight away.
                    accesses.SetAccess(cylinder.AccessesIndex, accessTypes);
                    accessesService.UpdateAccesses(accesses);
                }
            }
        }

        /// <summary>
        /// Converts an imported state code into an access pair, depending on the cylinder type.
        /// Unlike the default mapping, Replacement and OldMaster keys count as Master here. Any
        /// code or cylinder type not handled below falls through to (CKeyOFF, CKeyOFF).
        /// </summary>
        private AccessTypes GetAccessTypeForXState(CKey cKey, Cylinder cylinder, short xstate)
        {
            AccessType cKeyOnAccessType = AccessType.None;

            CKeyType type = cKey.Type;
            switch (type)
            {
                case CKeyType.Master:
                case CKeyType.Replacement:
                case CKeyType.OldMaster:
                    cKeyOnAccessType = AccessType.MasterCKeyON;
                    break;
                case CKeyType.SubMaster:
                    cKeyOnAccessType = AccessType.SubMasterCKeyON;
                    break;
                case CKeyType.Normal:
                    cKeyOnAccessType = AccessType.NormalCKeyON;
                    break;
            }

            //Type 0 Off Off
            if (xstate == 0)
            {
                return new AccessTypes(AccessType.CKeyOFF, AccessType.CKeyOFF);
            }
            //Type 2 Off
            else if (xstate == 2)
            {
                //Check we are in an E_ cylinder.
                CylinderType cylinderType = cylinder.Type;
                switch (cylinderType)
                {
                    case CylinderType.E_:
                        return new AccessTypes(AccessType.CKeyOFF, AccessType.None);
                    case CylinderType._E:
                        return new AccessTypes(AccessType.None, AccessType.CKeyOFF);
                }
            }
            //Type 4 On
            else if (xstate == 4)
            {
                //Check we are in an E_ cylinder.
                CylinderType cylinderType = cylinder.Type;
                // Code 4 is the ON version of code 2. For example, a Master key on an _E cylinder
                // gives (None, MasterCKeyON).
                switch (cylinderType)
                {
                    case CylinderType.E_:
                        return new AccessTypes(cKeyOnAccessType, AccessType.None);
                    case CylinderType._E:
                        return new AccessTypes(AccessType.None, cKeyOnAccessType);
                }

            }
            //Type 6 Off off
            else if (xstate == 6)
            {
                return new AccessTypes(AccessType.CKeyOFF, AccessType.CKeyOFF);
            }

            //Type 8 Off on
            //Type 16 On on
            //Type 22 On Off -
            //Type 23 Off On
            //Type 24 Off off
            //Type 25 Off off
            else if (xstate == 8 || xstate == 16 || xstate == 22 || xstate == 23 || xstate == 24 || xstate == 25)
            {
                // These three locals only rename values: the first is CKeyOFF, and the other two
                // both equal the key's ON type.
                AccessType cKeyofferror = AccessType.CKeyOFF;
                AccessType cKeyonerror = cKeyOnAccessType;
                AccessType cKeyOnCKeyOn = cKeyonerror;

                switch (xstate)
                {
                    //Type 8
                    case 8:
                        // Code 8 gives (CKeyOFF, ON) for both ME and EE cylinders; any other type
                        // breaks out to the final return.
                        if (cylinder.Type == CylinderType.ME)
                        {
                            return new AccessTypes(cKeyofferror, cKeyonerror);
                        }
                        else if (cylinder.Type == CylinderType.EE)
                        {
                            return new AccessTypes(cKeyofferror, cKeyOnCKeyOn);
                        }
                        break;
                    //Type 16
                    case 16:
                        // Code 16 turns on both slots, but only for EE cylinders.
                        if (cylinder.Type == CylinderType.EE)
                        {
                            return new AccessTypes(cKeyOnCKeyOn, cKeyOnCKeyOn);
                        }
                        break;
                    //Type 22
                    case 22:
                        // Codes 22 and 24 apply only to EM and differ only in the first slot: ON
                        // for 22, CKeyOFF for 24. The second slot is None in both.
                        if (cylinder.Type == CylinderType.EM)
                        {
                            return new AccessTypes(cKeyOnCKeyOn, AccessType.None);
                        }
                        break;
                    //Type 23
                    case 23:
                        // Codes 23 and 25 apply only to ME and mirror 22 and 24 in the second
                        // slot.
                        if (cylinder.Type == CylinderType.ME)
                        {
                            return new AccessTypes(AccessType.None, cKeyOnCKeyOn);
                        }
                        break;
                    //Type 24
                    case 24:
                        if (cylinder.Type == CylinderType.EM)
                        {
                            return new AccessTypes(AccessType.CKeyOFF, AccessType.None);
                        }
                        break;
                    //Type 25
                    case 25:
                        if (cylinder.Type == CylinderType.ME)
                        {
                            return new AccessTypes(AccessType.None, AccessType.CKeyOFF);
                        }
                        break;
                }
            }

            //Type 14 On Off
            else if (xstate == 14)
            {
                // Code 14 gives (ON, CKeyOFF) for EM and EE cylinders only.
                CylinderType cylinderType = cylinder.Type;
                switch (cylinderType)
                {
                    case CylinderType.EM:
                    case CylinderType.EE:
                        return new AccessTypes(cKeyOnAccessType, AccessType.CKeyOFF);
                }
            }
            // Reached by any code not listed above and by listed codes on cylinder types their
            // case does not handle. For example, code 4 on an EE cylinder ends here as (CKeyOFF,
            // CKeyOFF).
            return new AccessTypes(AccessType.CKeyOFF, AccessType.CKeyOFF);
        }
    }
}
