/*
 * Finishes an ELS import by writing the records the imported data does not carry, and later
 * refreshes state after an update import. Save creates, in order, a master person and supervisor
 * user that point at each other through ID 1, the first hand out of the master CKey, a placeholder
 * controller and the full CKey-by-cylinder access table. Update fills in accesses only for CKeys
 * and cylinders the import added, runs the master CKey replacement when the import mode asks for
 * it, then resets the per-system services and refreshes the lockchart lists. Both paths read
 * everything from the shared AdapterContext and report start and end on a progress task.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.CKeys;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Logs.LogBusinessMessages.Employees;
using ElvoTor.Managers.Logs.LogBusinessMessages.Users;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.List;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.User;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.Users;
using Microsoft.VisualBasic.Logging;
using System;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// ELS adapter class implementation of the Final Operations
    /// 
    /// Final Operations are operations to set the system after the import of the data or 
    /// individual operations to set the things properly.
    /// 
    /// Things only done here to not force entities to setup after the import any needed
    /// configuration things.
    /// </summary>
    public class SGUFIELSFinalOperationsAdapter : SGUFIELSAdapterBase
    {
        public SGUFIELSFinalOperationsAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        /// <summary>
        /// Save method
        /// </summary>
        public void Save()
        {
            // Reports progress 0 on the SaveELS task before anything is written; the matching call
            // at the end reports 1, so an exception in any step leaves the bar at 0. The steps run
            // in a fixed order: the person comes first because the user's IDEmployee is 1, and the
            // accesses come last so they cover every CKey and cylinder present at that point.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, 1, 0);
            // Create the person for the dummy employee master user
            CreateDummyEmployeeMasterUser();

            // Create master supervisor user
            CreateMasterSupervisor();

            // Create a default hand out of the master ckey
            CreateMasterCKeyFirstHandOut();

            // Create dummy controller
            CreateDummyController();

            // Create the default access
            CreateAccesses();

            // Runs after every creation step, so the users service is reset for this system only
            // once the master supervisor exists.
            ServiceLocator.Current.GetService<IUsersService>().Reset(AdapterContext.IDSystem);
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, 1, 1);
        }

        /// <summary>
        /// Cretes the default/dummy 
        /// </summary>
        private void CreateDummyEmployeeMasterUser()
        {
            // Person ID 1 refers to user 1 through IDUser, and CreateMasterSupervisor sets that
            // user's IDEmployee back to 1, so the two records point at each other.
            Person newPerson = new Person();
            newPerson.IDSystem = AdapterContext.IDSystem;
            newPerson.ID = 1;
            newPerson.CreationDateTime = DateTime.Now;
            newPerson.EmployeeValidDateTime = DateTime.MinValue;
            // First and last name both take the same localized text, which is also the supervisor
            // user's name.
            newPerson.FirstName = LanguageManager["SGUFI_Persons_MasterUser"];
            newPerson.LastName = LanguageManager["SGUFI_Persons_MasterUser"];
            newPerson.IDUser = 1;
            newPerson.Status = ElvoTor.DataModel.SubModel.Person.PersonStatus.Active;
            newPerson.Type = ElvoTor.DataModel.SubModel.Person.PersonType.Employee;

            var countersService = ServiceLocator.Current.GetService<ICountersService>();
            // The number is the "-" prefix followed by the next employee number from the counters
            // service; a next number of 5 gives "-5".
            newPerson.Number = GetDummyUserPersonIdentity() + countersService.GetNextEmployeeNumber().ToString();

            var personTransceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>();
            // The person is created before the log entry, so the custom identity used in the log
            // is generated from the fully populated record.
            personTransceiver.CreatePerson(newPerson);

            // Log but does not populate since when exported these structures were not populated, so here it would 
            // populate this user with thigns that he is not supposed to hold
            LogManager.LogBusiness(new LogBusinessCreateEmployeeMessage(LogManager.GetCurrentUserInformation(),
                new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(newPerson)), "From import"));
        }

        /// <summary>
        /// Gets the dummy user identiy custom ID
        /// </summary>
        /// <returns></returns>
        private string GetDummyUserPersonIdentity() => "-";

        /// <summary>
        /// Creates the dummy master supervisor
        /// </summary>
        private void CreateMasterSupervisor()
        {
            // The user gets fixed IDs: ID 1, employee 1 (the person created just before) and CKey
            // 1, with the Supervisor role and Active status.
            User dummyUser = new User();
            dummyUser.ID = 1;
            dummyUser.IDSystem = AdapterContext.IDSystem;
            dummyUser.IDEmployee = 1;
            dummyUser.IDCKey = 1;
            dummyUser.Name = LanguageManager["SGUFI_Persons_MasterUser"];
            dummyUser.Role = UserRole.Supervisor;
            dummyUser.Status = UserStatus.Active;

            var usersTransceiver = ServiceLocator.Current.GetService<IUsersTransceiver>();
            usersTransceiver.CreateUser(dummyUser);

            // Log but does not populate since when exported these structures were not populated, so here it would 
            // populate this user with thigns that he is not supposed to hold
            LogManager.LogBusiness(new LogBusinessCreateUserMessage(LogManager.GetCurrentUserInformation(),
                new LogBusinessCustomEntityIDInformation(new UserCustomIDGenerator().GenerateCustomIdentity(dummyUser)), "From import"));

            // The plain initial password comes from the A2B final-operations adapter's generator,
            // so ELS and A2B imports share the same password generation.
            ProtectedString userPassword = new ProtectedString(ElvoTor.FileFormats.A2B.Adapters.SGUFIA2BFinalOperationsAdapter.GenerateInitialPassword());

            // Only the BCrypt hash of the password goes to the users transceiver; the plain value
            // stays in userPassword for the two calls below.
            ProtectedString userPasswordHashed = new ProtectedString(BCrypt.Net.BCrypt.HashPassword(userPassword.GetData()));
            usersTransceiver.SetUserPassword(dummyUser, userPasswordHashed);

            SupervisorPasswordFileManager manager = new SupervisorPasswordFileManager();
            // The plain password is recorded together with the system ID, the context's MKS and
            // the user name, and the dialog then shows the name as argument {0} and the same plain
            // password as {1}.
            manager.AddSupervisorInfo(dummyUser.IDSystem, AdapterContext.MKS, dummyUser.Name, userPassword);
            MessageDialogManager.ShowInformation(string.Format(LanguageManager["SGUFI_FinalSetupMasterSupervisorInfo"], dummyUser.Name, userPassword.GetData()));
        }

        /// <summary>
        /// Creates the dummy controller
        /// </summary>
        private void CreateDummyController()
        {
            // Placeholder controller with ID 1, the name "SGUFI", empty marking, address and port,
            // and no custom IP.
            Controller dummyController = new Controller();
            dummyController.ID = 1;
            dummyController.IDSystem = AdapterContext.IDSystem;
            dummyController.Name = "SGUFI";
            dummyController.Marking = "";
            dummyController.IPAddress = "";
            dummyController.Port = "";
            dummyController.UseCustomIP = false;

            var controllersTransceiver = ServiceLocator.Current.GetService<IControllersTransceiver>();
            controllersTransceiver.CreateController(dummyController);
        }

        /// <summary>
        /// Create the first hand out of the mastere ckey
        /// </summary>
        private void CreateMasterCKeyFirstHandOut()
        {
            // Relies on AdapterContext.MasterCKey having been set before Save runs; the hand out
            // takes its system and ID from that key, not from AdapterContext.IDSystem.
            var masterCKey = AdapterContext.MasterCKey;

            var resultHandOut = ServiceLocator.Current.GetService<IHandOutActions>()
                .CreateDefaultMasterCKeyHandOut(masterCKey.IDSystem, masterCKey.ID);
        }

        /// <summary>
        /// Creates the default access
        /// </summary>
        private void CreateAccesses()
        {
            // Builds the whole access table: one accesses record per CKey, with one entry per
            // cylinder at that cylinder's AccessesIndex, so 3 CKeys and 10 cylinders give 30
            // SetAccess calls and 3 database updates.
            var ckeysService = ServiceLocator.Current.GetService<ICKeysService>();
            var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            var accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            var ckeys = ckeysService.GetCKeysBySystem(AdapterContext.IDSystem);
            var cylinders = cylindersService.GetCylindersBySystem(AdapterContext.IDSystem);

            int numCKeys = ckeys.Count;
            int numCylinders = cylinders.Count;

            for (int i = 0; i < numCKeys; i++)
            {
                CKey currentCKey = ckeys[i];
                // A fresh accesses record is created for each key, so its entries come only from
                // the loop below; with no cylinders the record is still created and saved empty.
                var ckeyAccesses = accessesService.CreateAccesses(AdapterContext.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.CKey, currentCKey.ID);
                for (int j = 0; j < numCylinders; j++)
                {
                    Cylinder currentCylinder = cylinders[j];
                    // The cylinder's AccessesIndex, not its position in the list, picks the slot
                    // the value is written to.
                    ckeyAccesses.SetAccess(currentCylinder.AccessesIndex, GetCKeyAccessTypes(currentCKey, currentCylinder));
                }
                // Depois de configurar os acessos global do ckey, é necessário gravar essa config na DB, não esquecer de chamar isso
                accessesService.UpdateAccesses(ckeyAccesses);
            }
        }

        /// <summary>
        /// Updates the accesses
        /// </summary>
        private void UpdateAccesses()
        {
            // Two passes: new CKeys get a full row against every cylinder in the system, then each
            // new cylinder is written into the existing row of every CKey in the system. A new
            // CKey meeting a new cylinder is therefore set in both passes, and both passes give
            // the same value.
            var ckeysTransceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>();
            var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            var accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            // CKeysAdded holds only the keys this import added; keys that already existed are
            // handled only by the second pass.
            var ckeysAdded = AdapterContext.ImportedData.Lookups.CKeysAdded;
            var cylindersAvailable = cylindersService.GetCylindersBySystem(AdapterContext.IDSystem);

            int numNewCKeys = ckeysAdded.Count;
            int numCylindersAvailable = cylindersAvailable.Count;

            for (int i = 0; i < numNewCKeys; i++)
            {
                CKey currentCKey = ckeysAdded[i];
                // As in CreateAccesses, a new record is created for each added key and filled for
                // every available cylinder before it is saved once.
                var ckeyAccesses = accessesService.CreateAccesses(AdapterContext.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.CKey, currentCKey.ID);
                for (int j = 0; j < numCylindersAvailable; j++)
                {
                    Cylinder currentCylinder = cylindersAvailable[j];
                    ckeyAccesses.SetAccess(currentCylinder.AccessesIndex, GetCKeyAccessTypes(currentCKey, currentCylinder));
                }

                // Depois de configurar os acessos global do ckey, é necessário gravar essa config na DB, não esquecer de chamar isso
                accessesService.UpdateAccesses(ckeyAccesses);
            }

            var cylindersAdded = AdapterContext.ImportedData.Lookups.CylindersAdded;
            // This list comes from the CKeys transceiver and holds every CKey of the system,
            // including those added in the first pass.
            var ckeysAvailable = ckeysTransceiver.GetCKeysBySystem(AdapterContext.IDSystem);

            int numNewCylinders = cylindersAdded.Count;
            int numCKeysAvailable = ckeysAvailable.Count;

            for (int i = 0; i < numNewCylinders; i++)
            {
                Cylinder currentCylinder = cylindersAdded[i];
                for (int j = 0; j < numCKeysAvailable; j++)
                {
                    CKey currentCKey = ckeysAvailable[j];
                    // No need to create the accesses, since it was already been created on the previous foor. We only read it.
                    var ckeyAccesses = accessesService.GetAccessesByID(AdapterContext.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.CKey, currentCKey.ID);
                    // A CKey with no accesses record is skipped rather than given a new one, so
                    // only keys that already have a row get the new cylinder's column.
                    if (ckeyAccesses != null)
                    {
                        // Unlike the first pass, the row is saved after each cylinder is set, so
                        // every new cylinder causes one update per CKey that has a row.
                        var accessType = GetCKeyAccessTypes(currentCKey, currentCylinder);
                        ckeyAccesses.SetAccess(currentCylinder.AccessesIndex, accessType);

                        // Depois de configurar os acessos global do ckey, é necessário gravar essa config na DB, não esquecer de chamar isso
                        accessesService.UpdateAccesses(ckeyAccesses);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the CKey access types
        /// </summary>
        /// <param name="currentCKey"></param>
        /// <param name="currentCylinder"></param>
        /// <returns></returns>
        private AccessTypes GetCKeyAccessTypes(CKey currentCKey, Cylinder currentCylinder)
        {
            // Both sides start at CKeyOFF, so a cylinder type not matched below grants nothing on
            // either side; tempCKeyAccess starts at None, which stays in place for a CKey type
            // outside the three cases.
            AccessType outside = AccessType.CKeyOFF;
            AccessType inside = AccessType.CKeyOFF;
            AccessType tempCKeyAccess = AccessType.None;

            // Maps the CKey type to the access value it gets on an electronic side: Master to
            // MasterCKeyON, SubMaster to SubMasterCKeyON, Normal to NormalCKeyON.
            switch (currentCKey.Type)
            {
                case CKeyType.Master:
                    {
                        tempCKeyAccess = AccessType.MasterCKeyON;
                        break;
                    }
                case CKeyType.SubMaster:
                    {
                        tempCKeyAccess = AccessType.SubMasterCKeyON;
                        break;
                    }
                case CKeyType.Normal:
                    {
                        tempCKeyAccess = AccessType.NormalCKeyON;
                        break;
                    }
            }

            // The cylinder type decides which side gets the key's value. Tracing a Master key on
            // an EM cylinder: tempCKeyAccess is MasterCKeyON, outside becomes MasterCKeyON and
            // inside CKeyOFF. For MM, M_ and _M only outside is set to None, and inside keeps its
            // starting CKeyOFF.
            switch (currentCylinder.Type)
            {
                case CylinderType.MM:
                case CylinderType.M_:
                case CylinderType._M:
                    {
                        outside = AccessType.None;
                        break;
                    }
                // For single-sided types the key's access goes to the electronic side and the
                // other side is None: the outside for E_, the inside for _E.
                case CylinderType.E_:
                    {
                        outside = tempCKeyAccess;
                        inside = AccessType.None;
                        break;
                    }
                case CylinderType._E:
                    {
                        outside = AccessType.None;
                        inside = tempCKeyAccess;
                        break;
                    }
                case CylinderType.EM:
                    {
                        outside = tempCKeyAccess;
                        inside = AccessType.CKeyOFF;
                        break;
                    }
                case CylinderType.ME:
                    {
                        outside = AccessType.CKeyOFF;
                        inside = tempCKeyAccess;
                        break;
                    }
                case CylinderType.EE:
                    {
                        outside = tempCKeyAccess;
                        inside = tempCKeyAccess;
                        break;
                    }
            }
            // The pair is built with the outside value first and the inside value second.
            return new AccessTypes(outside, inside);
        }

        /// <summary>
        /// Update method
        /// </summary>
        public void Update()
        {
            // Accesses are written before the replacement and before the resets, so the services
            // reset at the end start from the updated data.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 0);
            UpdateAccesses();
            UpdateCKeysReplacement();
            UpdateResetServices();
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 1);
        }
        
        /// <summary>
        /// Resets the services of this system one after another, then sends the two lockchart
        /// refresh messages, so their lists can pick up the data this update wrote. The boolean
        /// passed to some Reset calls is given exactly as shown.
        /// </summary>
        private void UpdateResetServices()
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
            ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(AdapterContext.IDSystem, true);
            // These messages go out after the key and cylinder lockchart services are reset, so
            // the refreshed lists are built from the reset services.
            ServiceLocator.Current.GetService<IMessageManager>().Process(new RefreshListLockchartMessage());
            ServiceLocator.Current.GetService<IMessageManager>().Process(new RefreshCylinderListLockchartMessage());
            ServiceLocator.Current.GetService<IRemotePDsService>().Reset(AdapterContext.IDSystem, true);
            ServiceLocator.Current.GetService<IAccessesService>().Reset(AdapterContext.IDSystem, false);
            ServiceLocator.Current.GetService<IHandOutsService>().Reset(AdapterContext.IDSystem);
            ServiceLocator.Current.GetService<IHandInsService>().Reset(AdapterContext.IDSystem);
            // The hand in and hand out key lists are not reset by system; they are given a
            // KeySelected call instead.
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

        private void UpdateCKeysReplacement()
        {
            // Only a Replacement import swaps the master CKey; every other mode returns without
            // touching the system keys.
            if (AdapterContext.ImportMode != SGUFIImportMode.Replacement)
            {
                return;
            }

            var cliqApi = ServiceLocator.Current.GetService<ElvoTor.CLIQApi.Interfaces.ICLIQAPI>();
            var cliqApiTransceiver = ServiceLocator.Current.GetService<ElvoTor.Transceivers.Interfaces.ICLIQAPITransceiver>();

            // Relies on AdapterContext.ReplacedCKey being set in Replacement mode, and looks up
            // the system key by that key's CLIQ group and UID. The three calls below then all use
            // the IDSystem and IDSystemKey of this looked-up key, in the order disable, replace,
            // delete crypto keys.
            var currentMSKToBeDeleted = cliqApi.SystemKeys.GetSystemKey(
                AdapterContext.IDSystem,
                AdapterContext.ReplacedCKey.CLIQGroup,
                AdapterContext.ReplacedCKey.CLIQUID);

            // Disable the System Key to Be Deleted
            cliqApiTransceiver.DisableSystemKey(
                currentMSKToBeDeleted.IDSystem, 
                currentMSKToBeDeleted.IDSystemKey);

            // Update the local ckey
            cliqApiTransceiver.ReplaceMasterCKey(
                currentMSKToBeDeleted.IDSystem,
                currentMSKToBeDeleted.IDSystemKey);

            // Delete the active cryptos
            cliqApiTransceiver.DeleteCryptoKeysBySystemKey(
                currentMSKToBeDeleted.IDSystem,
                currentMSKToBeDeleted.IDSystemKey);
        }
    }
}
