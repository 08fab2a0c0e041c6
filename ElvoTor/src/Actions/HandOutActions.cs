using System;
using System.Security.Cryptography;
using System.Transactions;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.HandOut;
using ElvoTor.Managers.Logs.LogBusinessMessages.HandOutIn;
using ElvoTor.Managers.Logs.LogBusinessMessages.Users;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Messages.CKeys;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.Notifications;
using ElvoTor.Parameters;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Parameters.Users;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Notifications;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.User;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.Views.HandOut;
using ElvoTor.Views.HandOutInTextTemplates;
using ElvoTor.Views.Lockchart;
using ElvoTor.DataModel.Sizes;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using BCrypt.Net;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Provides actions for handling Hand-Outs
    /// </summary>
    public class HandOutActions : ActionsBase, IHandOutActions
    {
        #region Public constructors

        /// <summary>
        /// Initilaizes a new instance of HandOutActions
        /// </summary>
        public HandOutActions()
        {

        }

        #endregion Public constructors

        #region Public methods

        /// <summary>
        /// Creates the default master c-key hand-out
        /// </summary>
        /// <param name="idSystem">The ID of the system in which the c-key is located</param>
        /// <param name="idCKey">The ID of the master c-key</param>
        /// <returns>The created hand out</returns>
        public HandOut CreateDefaultMasterCKeyHandOut(int idSystem, int idCKey)
        {
            HandOut handOut = new HandOut();
            handOut.IDSystem = idSystem;
            // The default master hand-out always takes ID 1 and is tied to person 1 and user 1. It
            // is saved without a transaction or rights check, and no system counter is advanced.
            handOut.ID = 1;
            handOut.KeyType = HandOutKeyType.CKey;
            handOut.IDKey = idCKey;
            handOut.IDPerson = 1;
            handOut.PersonType = HandOutPersonType.Employee;
            handOut.IDUser = 1;
            handOut.CreationDateTime = DateTime.Now;
            handOut.HandOutDateTime = handOut.CreationDateTime;
            // DateTime.MinValue marks the key as not yet handed in.
            handOut.HandInDateTime = DateTime.MinValue;

            handOut.HandOutText = LanguageManager[139345];

            //Create new hand out in DB
            IHandOutsTransceiver handOutsTransceiver = ServiceLocator.Current.GetService<IHandOutsTransceiver>();
            handOutsTransceiver.CreateHandOut(handOut);

            //Get object data for log
            ICKeysTransceiver cKeysTransceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>();
            CKey cKey = cKeysTransceiver.GetCKeyByID(idSystem, idCKey);
            IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
            User user = usersService.GetUserByID(idSystem, 1);

            //Log default master hand-out of c-key
            LogManager.LogBusiness(new LogBusinessHandOutCKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandOutCKeyCustomIDGenerator().GenerateCustomIdentity(cKey, user)), LanguageManager[92556]));
            
            return handOut;
        }

        /// <summary>
        /// Hands out a given c-key
        /// </summary>
        /// <param name="handOut">The hand-out object to create</param>
        /// <returns>A value that indicates wether the hand-out assignment was sucessful or not</returns>
        public bool HandOutCKey(HandOut handOut)
        {
            //Checks if the user has the required rights to perform the task
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CKeyHandInOutListLostBroken, true))
            {
                return false;
            }
            
            LogManager.LogTechnical("    + ID system: " + handOut.IDSystem.ToString() + ";");
            LogManager.LogTechnical("    + ID c-key: " + handOut.IDKey.ToString() + ";");

            try
            {
                //Assignment of key

                CKey key = null;  //c-key object needed for logging
                User user = null;  //user object needed for logging
                
                //Get required services
                IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();

                // Everything inside the scope, including counter updates, user creation and key
                // changes, is committed together only when Complete is called. Any earlier return
                // or exception rolls all of it back.
                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    //Hand Out Creation

                    //Get required services
                    ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

                    //Get next hand-out id
                    int idHandOut = systemCountersService.GetNextIDHandOut(handOut.IDSystem);
                    handOut.ID = idHandOut;

                    //Update counters
                    systemCountersService.UpdateSystemCounters();

                    //Get user hand-out grantee user ID
                    int granteeIDUser = handOut.IDUser;

                    //Employee user check and creation

                    //Checks the hand-out user (Only for employee type persons)
                    if (handOut.PersonType == HandOutPersonType.Employee)
                    {
                        //Get employees service
                        IEmployeesService employeesService = ServiceLocator.Current.GetService<IEmployeesService>();

                        //Get Employee object
                        Person employee = employeesService.GetEmployeeByID(handOut.IDSystem, handOut.IDPerson);

                        //Check if the employee has a User associated. If not, then it creates one
                        if (employee.IDUser == 0)
                        {
                            //Create a user for the employee
                            user = new User();
                            user.IDEmployee = employee.ID;
                            user.Name = GetUniqueUserName(employee.IDSystem, employee.LastName);
                            user.Role = UserRole.User;
                            user.Status = UserStatus.Active;
                            user.IDSystem = employee.IDSystem;
                            user.IDCKey = handOut.IDKey;

                            //Update counters and generate user ID
                            user.ID = ServiceLocator.Current.GetService<ISystemCountersService>().GetNextIDUser(employee.IDSystem);
                            ServiceLocator.Current.GetService<ISystemCountersService>().UpdateSystemCounters();

                            //Create user
                            IUsersTransceiver usersTransceiver = ServiceLocator.Current.GetService<IUsersTransceiver>();
                            usersTransceiver.CreateUser(user);

                            //Log user creation
                            LogManager.LogBusiness(new LogBusinessCreateUserMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new UserCustomIDGenerator().GenerateCustomIdentity(user)), LanguageManager[92567]));

                            //Generate default password
                            ProtectedString defaultPassword = new ProtectedString(GenerateDefaultPassword());
                            ProtectedString passwordHash = new ProtectedString(BCrypt.Net.BCrypt.HashPassword(defaultPassword.GetData()));
                            ServiceLocator.Current.GetService<IUsersTransceiver>().SetUserPassword(user, passwordHash);

                            //Notify the user of the default password
                            MessageDialogManager.ShowInformation(string.Format(LanguageManager[92648], user.Name, defaultPassword.GetData()));

                            //Update employee
                            employee.IDUser = user.ID;
                            employeesService.UpdateEmployee(employee);

                            //Update grantee user
                            granteeIDUser = user.ID;

                            //Update hand out with grantee user
                            handOut.IDUser = granteeIDUser;
                        }
                        else
                        {
                            //Get existing User from User ID
                            user = usersService.GetUserByID(employee.IDSystem, employee.IDUser);

                            //If user is inactive, notify that the user is inactive
                            if (user.Status == UserStatus.Inactive)
                            {
                                MessageDialogManager.ShowInformation(LanguageManager[92060]);
                                // Returns inside the transaction scope without calling Complete,
                                // so the counter update above is rolled back.
                                return false;
                            }

                            //Update user with the c-key
                            user.IDCKey = handOut.IDKey;
                            usersService.UpdateUser(user);

                            //Update grantee user
                            handOut.IDUser = employee.IDUser;

                            granteeIDUser = employee.IDUser;
                        }
                    }
                    else if (handOut.PersonType == HandOutPersonType.User) //Use person if set to be a user
                    {
                        //Get existing User from User ID
                        user = usersService.GetUserByID(handOut.IDSystem, handOut.IDUser);

                        //Update user with the c-key
                        user.IDCKey = handOut.IDKey;
                        usersService.UpdateUser(user);
                    }

                    //Create hand out
                    IHandOutsService handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();
                    handOutsService.CreateHandOut(handOut);

                    //Get c-key from DB
                    ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                    key = cKeysService.GetCKeyByID(handOut.IDSystem, handOut.IDKey);

                    //Update c-key
                    key.IDUser = granteeIDUser;
                    key.Status = CKeyStatus.HandedOut;
                    key.IDHandOut = handOut.ID;
                    cKeysService.UpdateCKey(key);

                    // This success dialog is shown before Complete is called, so a later failure
                    // while committing would follow a success message.
                    MessageDialogManager.ShowInformation(LanguageManager[92574]);

                    //Complete the transaction
                    transactionScope.Complete();
                }

                //Reset services with new users
                usersService.Reset(handOut.IDSystem);

                //Get User object for log
                user = usersService.GetUserByID(handOut.IDSystem, handOut.IDUser);

                LogManager.LogBusiness(new LogBusinessHandOutCKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandOutCKeyCustomIDGenerator().GenerateCustomIdentity(key, user)), LanguageManager[92567]));

                //Generate CKeyUpdatedMessage
                MessageManager.Send<CKeyUpdatedMessage>(new CKeyUpdatedMessage(key));

                Person person = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(user.IDSystem, user.IDEmployee);

                //Show the associated employees rights
                ParameterManager.AddParameter(new ShowSetUserRightsParameter(user));
                // For employee hand-outs, the rights dialog opens for the grantee user right after
                // the hand-out.
                ServiceLocator.Current.GetService<IUserActions>().ShowSetUserRights(); 

                return true; //Tell the caller that the process finished successfuly
            }
            catch (Exception e)
            {
                LogManager.LogException(e);

                MessageDialogManager.ShowError(LanguageManager[92606]);
                return false;
            }
        }

        /// <summary>
        /// Edits an existing hand out that has had their user (mechanical or electronic) handed out
        /// </summary>
        /// <param name="handOut">The hand out to edit</param>
        /// <returns>A value that indicates wether the hand out edit was sucessful or not</returns>
        public bool EditHandOutCKey(HandOut handOut)
        {
            LogManager.LogTechnical("    + ID system: " + handOut.IDSystem.ToString() + ";");
            LogManager.LogTechnical("    + ID c-key: " + handOut.IDKey.ToString() + ";");
            LogManager.LogTechnical("    + ID hand out: " + handOut.ID.ToString() + ";");

            try
            {
                //Update the Key with new information (it does not change the user or key assigned).

                //Get required services
                IHandOutsService handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();

                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    //Update hand out
                    handOutsService.UpdateHandOut(handOut);

                    //Check for validity loss
                    EntityUpdateNotificationResult overdueKeyNotificationResult = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForKeyHandOutEdited(handOut);

                    //Complete the transaction
                    transactionScope.Complete();

                    //Check if any notification appeared after the transaction
                    if (overdueKeyNotificationResult == EntityUpdateNotificationResult.AddedNotification)
                    {
                        MessageManager.Process<OverdueKeysNewNotificationsMessage>(new OverdueKeysNewNotificationsMessage());
                    }
                    if (overdueKeyNotificationResult == EntityUpdateNotificationResult.RemovedNotification)
                    {
                        MessageManager.Process<OverdueKeyNotificationDeletedMessage>(new OverdueKeyNotificationDeletedMessage());
                    }

                    MessageDialogManager.ShowInformation(LanguageManager[92574]);
                }

                //Get c-key from DB
                CKey key = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(handOut.IDSystem, handOut.IDKey);

                //Get User object for log
                User user = ServiceLocator.Current.GetService<IUsersService>().GetUserByID(handOut.IDSystem, handOut.IDUser);

                LogManager.LogBusiness(new LogBusinessEditHandOutCKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandOutCKeyCustomIDGenerator().GenerateCustomIdentity(key, user)), LanguageManager[92679]));

                //Generate CKeyUpdatedMessage
                MessageManager.Send<CKeyUpdatedMessage>(new CKeyUpdatedMessage(key));

                Person person = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(user.IDSystem, user.IDEmployee);

                return true; //Tell the caller that the process finished successfuly
            }

            catch (Exception e)
            {
                LogManager.LogException(e);

                MessageDialogManager.ShowError(LanguageManager[92645]);
                return false;
            }
        }

        /// <summary>
        /// Hands out a mechanical key to an existing employee or visitor
        /// </summary>
        /// <param name="handOut">The hand out object that contains the mechanical key and the employee or visitor information</param>
        /// <returns>A value that indicates whether the process ended successfully or not</returns>
        public bool HandOutMechanicalKey(HandOut handOut, bool silence = false)
        {
            //Checks if the user has the required rights to perform the task
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true))
            {
                return false;
            }
            
            LogManager.LogTechnical("    + ID system: " + handOut.IDSystem.ToString() + ";");
            LogManager.LogTechnical("    + ID mechanical key: " + handOut.IDKey.ToString() + ";");

            try
            {
                MechanicalKey mechanicalKey = null;

                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    //Hand Out Creation

                    //Get required services
                    ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

                    //Get next hand-out id
                    int idHandOut = systemCountersService.GetNextIDHandOut(handOut.IDSystem);
                    handOut.ID = idHandOut;

                    //Update counters
                    systemCountersService.UpdateSystemCounters();

                    //Create hand out
                    IHandOutsService handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();
                    handOutsService.CreateHandOut(handOut);

                    //Access Right Assignment

                    //Get required services
                    IMechanicalKeysService mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();

                    //Get mechanical key from database
                    mechanicalKey = mechanicalKeysService.GetMechanicalKeyByID(handOut.IDSystem, handOut.IDKey);

                    //Update mechanical key
                    mechanicalKey.IDKeyHolder = handOut.IDPerson;
                    mechanicalKey.Status = KeyStatus.HandedOut;
                    mechanicalKey.IDHandOut = handOut.ID;
                    mechanicalKeysService.UpdateMechanicalKey(mechanicalKey);

                    //Generate key status change event
                    ServiceLocator.Current.GetService<IEventActions>().GenerateMechanicalKeyStatusChangeEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, "");

                    //Notify of successful operation
                    if (!silence)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[92689]);
                    }

                    //Complete the transaction
                    transactionScope.Complete();
                }

                //Get the key holder for log
                Person keyHolder = null;
                // Only employees and visitors are looked up. Any other person type leaves
                // keyHolder null, and the next line then throws, which lands in the catch block
                // after the hand-out has already been committed.
                if (handOut.PersonType == HandOutPersonType.Employee)
                {
                    keyHolder = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(handOut.IDSystem, handOut.IDPerson);
                }
                if (handOut.PersonType == HandOutPersonType.Visitor)
                {
                    keyHolder = ServiceLocator.Current.GetService<IVisitorsService>().GetVisitorByID(handOut.IDSystem, handOut.IDPerson);
                }

                //Update key marking
                keyHolder.KeyMarking = mechanicalKey.Marking;

                LogManager.LogBusiness(new LogBusinessHandOutMechanicalKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandOutMechanicalKeyCustomIDGenerator().GenerateCustomIdentity(mechanicalKey, keyHolder)), LanguageManager[92703]));

                //Update the lists
                MessageManager.Send<MechanicalKeyUpdatedMessage>(new MechanicalKeyUpdatedMessage(mechanicalKey));
                // The lock chart key list is reset for the whole system, while the flat key list
                // updates only this key.
                ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(handOut.IDSystem, true);
                ServiceLocator.Current.GetService<IKeyListService>().UpdateElement(mechanicalKey);

                return true; //Tell the caller that the process finished successfuly
            }

            catch (Exception e)
            {
                LogManager.LogException(e);

                MessageDialogManager.ShowError(LanguageManager[92967]);
                return false;
            }
        }

        /// <summary>
        /// Edits an existing hand out that has had their mechanical key handed out
        /// </summary>
        /// <param name="handOut">The hand out object that contains the edited information</param>
        /// <returns>A value that indicates wether the hand out was updated or not</returns>
        public bool EditHandOutMechanicalKey(HandOut handOut)
        {
            LogManager.LogTechnical("    + ID system: " + handOut.IDSystem.ToString() + ";");
            LogManager.LogTechnical("    + ID mechanical key: " + handOut.IDKey.ToString() + ";");
            LogManager.LogTechnical("    + ID hand out: " + handOut.ID.ToString() + ";");

            try
            {
                //Update the Key with new information (it does not change the user or key assigned).

                //Get required services
                IHandOutsService handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();

                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    //Update hand out
                    handOutsService.UpdateHandOut(handOut);

                    //Check for validity loss
                    EntityUpdateNotificationResult overdueKeyNotificationResult = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForKeyHandOutEdited(handOut);

                    //Complete the transaction
                    transactionScope.Complete();

                    //Check if any notification appeared after the transaction
                    if (overdueKeyNotificationResult == EntityUpdateNotificationResult.AddedNotification)
                    {
                        MessageManager.Process<OverdueKeysNewNotificationsMessage>(new OverdueKeysNewNotificationsMessage());
                    }
                    if (overdueKeyNotificationResult == EntityUpdateNotificationResult.RemovedNotification)
                    {
                        MessageManager.Process<OverdueKeyNotificationDeletedMessage>(new OverdueKeyNotificationDeletedMessage());
                    }

                    MessageDialogManager.ShowInformation(LanguageManager[92710]);
                }
                
                //Get mechanical key from database
                MechanicalKey mechanicalKey = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(handOut.IDSystem, handOut.IDKey);

                //Get the key holder for log
                Person keyHolder = null;
                if (handOut.PersonType == HandOutPersonType.Employee)
                {
                    keyHolder = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(handOut.IDSystem, handOut.IDPerson);
                }
                if (handOut.PersonType == HandOutPersonType.Visitor)
                {
                    keyHolder = ServiceLocator.Current.GetService<IVisitorsService>().GetVisitorByID(handOut.IDSystem, handOut.IDPerson);
                }

                LogManager.LogBusiness(new LogBusinessEditHandOutMechanicalKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandOutMechanicalKeyCustomIDGenerator().GenerateCustomIdentity(mechanicalKey, keyHolder)), LanguageManager[92721]));

                //Update the lists
                MessageManager.Send<MechanicalKeyUpdatedMessage>(new MechanicalKeyUpdatedMessage(mechanicalKey));
                ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(handOut.IDSystem, true);
                ServiceLocator.Current.GetService<IKeyListService>().UpdateElement(mechanicalKey);

                return true; //Tell the caller that the process finished successfuly
            }
            catch (Exception e)
            {
                LogManager.LogException(e);

                MessageDialogManager.ShowError(LanguageManager[92781]);
                return false;
            }
        }

        /// <summary>
        /// Hands out an electronic key to an existing employee or visitor
        /// </summary>
        /// <param name="handOut">The hand out object that contains the electronic key and the employee or visitor information</param>
        /// <param name="keyScheduleMode">The key's schedule mode</param>
        /// <param name="scheduleData">The valid schedule data to change, wether it is weekly or advanced</param>
        /// <param name="keyValidityMode">The key's validity mode</param>
        /// <param name="validityFrom">The key's validity from date</param>
        /// <param name="validityTo">The key's validity to date</param>
        /// <param name="keyInserted">A value that indicates if the key is inserted and the parameters are refreshed</param>
        /// <returns>A value that indicates whether the process ended successfully or not</returns>
        public bool HandOutElectronicKey(HandOut handOut, KeyScheduleMode keyScheduleMode, object scheduleData, KeyValidityMode keyValidityMode, DateTime? validityFrom, DateTime? validityTo, bool keyInserted, bool silence = false)
        {
            LogManager.LogTechnical("begin");
            //Checks if the user has the required rights to perform the task
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true))
            {
                return false;
            }

            LogManager.LogTechnical("    + ID system: " + handOut.IDSystem.ToString() + ";");
            LogManager.LogTechnical("    + ID mechanical key: " + handOut.IDKey.ToString() + ";");

            try
            {
                ElectronicKey electronicKey = null;

                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    //Hand Out Creation

                    //Get required services
                    ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

                    //Get next hand-out id
                    int idHandOut = systemCountersService.GetNextIDHandOut(handOut.IDSystem);
                    handOut.ID = idHandOut;

                    //Update counters
                    systemCountersService.UpdateSystemCounters();

                    //Create hand out
                    IHandOutsService handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();
                    handOutsService.CreateHandOut(handOut);

                    //Access Right Assignment

                    //Get required services
                    IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

                    //Get electronic key from database
                    electronicKey = electronicKeysService.GetElectronicKeyByID(handOut.IDSystem, handOut.IDKey);

                    //Update electronic key
                    electronicKey.IDKeyHolder = handOut.IDPerson;
                    electronicKey.Status = KeyStatus.HandedOut;
                    electronicKey.IDHandOut = handOut.ID;

                    // Stays true when the key is not inserted; it is passed to the revalidation
                    // call so that the remote side handles the location update.
                    bool electronicKeyLocationUpdating = true;
                    if (keyInserted)
                    {
                        electronicKey.UseSchedule = handOut.UseSchedule;

                        if (electronicKey.DeviceType == Types.Keys.KeyDeviceType.QuartzKey || electronicKey.DeviceType == Types.Keys.KeyDeviceType.DynamicKey)
                        {
                            electronicKey.ScheduleMode = keyScheduleMode;
                            // Maximum schedule size reading
                            CLIQAPIReadKeyListSizes QuartzReadDynamicKeyListSizesResult = ReadQuartzKeyScheduleAndLotProgrammingSize();
                            if (electronicKey.ScheduleMaxSize != QuartzReadDynamicKeyListSizesResult.ScheduleMaxSize || electronicKey.LOTMaxSize != QuartzReadDynamicKeyListSizesResult.LOTMaxSize)
                            {
                                electronicKey.ScheduleMaxSize = QuartzReadDynamicKeyListSizesResult.ScheduleMaxSize;
                                electronicKey.LOTMaxSize = QuartzReadDynamicKeyListSizesResult.LOTMaxSize;
                            }

                            // Check to ensure that the schedule data to provide with the key is not greater than what is supported by the key
                            if (keyScheduleMode == KeyScheduleMode.Advanced)
                            {
                                // If the advanced schedule has more slots than the key can hold,
                                // only the first ScheduleMaxSize slots are kept and the rest are
                                // dropped. Example: with 40 slots and a limit of 32, slots 0 to 31
                                // are stored.
                                if (((KeyAdvancedSchedule)scheduleData).Slots.Count > QuartzReadDynamicKeyListSizesResult.ScheduleMaxSize)
                                {
                                    KeyAdvancedSchedule reducedSchedule = new KeyAdvancedSchedule();
                                    for (int i = 0; i < QuartzReadDynamicKeyListSizesResult.ScheduleMaxSize; i++)
                                    {
                                        reducedSchedule.Slots.Add(((KeyAdvancedSchedule)scheduleData).Slots[i]);
                                    }
                                    scheduleData = reducedSchedule;
                                }
                            }

                            electronicKey.ScheduleData = scheduleData;
                        }

                        // Revalidation mode leaves the key's existing validity mode and dates
                        // unchanged and only ensures the key is marked as revalidable.
                        if (keyValidityMode != KeyValidityMode.Revalidation)
                        {
                            electronicKey.ValidityMode = keyValidityMode;
                            electronicKey.ValidityFrom = validityFrom;
                            electronicKey.ValidityTo = validityTo;
                        }
                        else
                        {
                            if (!electronicKey.Revalidable)
                            {
                                electronicKey.Revalidable = true;
                            }
                        }

                        // The key has just been programmed in the device, so it is marked as
                        // having no pending job and the revalidation info is sent without a
                        // location update.
                        electronicKey.JobElementStatus = JobElementStatus.None;
                        electronicKeyLocationUpdating = false;
                    }

                    // Set the revalidation info on the electronic key
                    if (electronicKey.Revalidable)
                    {
                        if (LicenseManager.IsRemoteLicensed())
                        {
                            // The async task is not awaited, so it may finish after the
                            // transaction completes or after this method returns, and any failure
                            // it raises is not caught by this method's try block.
                            var setElectronicKeyRevalidationInfoTask = ServiceLocator.Current.GetService<IControllerActions>().SetElectronicKeyRevalidationInfoAsync(electronicKey.ID, electronicKeyLocationUpdating, false);
                        }
                    }

                    electronicKeysService.UpdateElectronicKey(electronicKey);

                    //Generate key status change event
                    ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyStatusChangeEvent(electronicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, "");

                    //Notify of successful operation
                    if (!silence)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[92972]);
                    }

                    //Complete the transaction
                    transactionScope.Complete();
                }

                //Get the key holder for log
                Person keyHolder = null;
                if (handOut.PersonType == HandOutPersonType.Employee)
                {
                    keyHolder = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(handOut.IDSystem, handOut.IDPerson);
                }
                if (handOut.PersonType == HandOutPersonType.Visitor)
                {
                    keyHolder = ServiceLocator.Current.GetService<IVisitorsService>().GetVisitorByID(handOut.IDSystem, handOut.IDPerson);
                }

                //Update key marking
                keyHolder.KeyMarking = electronicKey.Marking;

                LogManager.LogBusiness(new LogBusinessHandOutElectronicKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandOutElectronicKeyCustomIDGenerator().GenerateCustomIdentity(electronicKey, keyHolder)), LanguageManager[92996]));

                //Update the lists
                MessageManager.Send<ElectronicKeyUpdatedMessage>(new ElectronicKeyUpdatedMessage(electronicKey));
                ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(handOut.IDSystem, true);
                ServiceLocator.Current.GetService<IKeyListService>().UpdateElement(electronicKey);

                return true; //Tell the caller that the process finished successfuly
            }

            catch (Exception e)
            {
                LogManager.LogException(e);

                MessageDialogManager.ShowError(LanguageManager[93269]);
                return false;
            }
        }

        /// <summary>
        /// Edits an existing hand out that has had their electronic key handed out
        /// </summary>
        /// <param name="handOut">The hand out object edited information</param>
        /// <param name="keyScheduleMode">The key's schedule mode</param>
        /// <param name="scheduleData">The valid schedule data to change, wether it is weekly or advanced</param>
        /// <param name="keyValidityMode">The key's validity mode</param>
        /// <param name="validityFrom">The key's validity from date</param>
        /// <param name="validityTo">The key's validity to date</param>
        /// <param name="keyInserted">A value that indicates if the key is inserted and the parameters are refreshed</param>
        /// <returns>A value that indicates whether the process ended successfully or not</returns>
        public bool EditHandOutElectronicKey(HandOut handOut, KeyScheduleMode keyScheduleMode, object scheduleData, KeyValidityMode keyValidityMode, DateTime? validityFrom, DateTime? validityTo, bool keyInserted)
        {
            LogManager.LogTechnical("    + ID system: " + handOut.IDSystem.ToString() + ";");
            LogManager.LogTechnical("    + ID mechanical key: " + handOut.IDKey.ToString() + ";");
            LogManager.LogTechnical("    + ID hand out: " + handOut.ID.ToString() + ";");

            try
            {
                //Update the Key with new information (it does not change the user or key assigned).
                EntityUpdateNotificationResult overdueKeyNotificationResult = EntityUpdateNotificationResult.None;

                //Get required services
                IHandOutsService handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();
                IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

                ElectronicKey electronicKey = null;

                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    //Update hand out
                    handOutsService.UpdateHandOut(handOut);

                    //Check for validity loss
                    overdueKeyNotificationResult = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForKeyHandOutEdited(handOut);

                    //Update electronic key if schedule is allowed
                    electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(handOut.IDSystem, handOut.IDKey);

                    bool isQuartz = electronicKey.DeviceType == KeyDeviceType.QuartzKey || electronicKey.DeviceType == KeyDeviceType.DynamicKey;

                    if (keyInserted)
                    {
                        if (isQuartz)
                        {
                            // When the edited validity mode is Never, or the edited hand-out does
                            // not use a schedule, the schedule is not written.
                            if (keyValidityMode != KeyValidityMode.Never)
                            {
                                if (handOut.UseSchedule)
                                {
                                    electronicKey.ScheduleMode = keyScheduleMode;
                                    CLIQAPIReadKeyListSizes QuartzReadDynamicKeyListSizesResult = ReadQuartzKeyScheduleAndLotProgrammingSize();
                                    // Only the schedule limit is refreshed here; the LOT limit
                                    // stored on the key is left as it was.
                                    if (electronicKey.ScheduleMaxSize != QuartzReadDynamicKeyListSizesResult.ScheduleMaxSize)
                                    {
                                        electronicKey.ScheduleMaxSize = QuartzReadDynamicKeyListSizesResult.ScheduleMaxSize;
                                    }

                                    // Check to ensure that the schedule data to provide with the key is not greater than what is supported by the key
                                    if (keyScheduleMode == KeyScheduleMode.Advanced)
                                    {
                                        if (((KeyAdvancedSchedule)scheduleData).Slots.Count > QuartzReadDynamicKeyListSizesResult.ScheduleMaxSize)
                                        {
                                            KeyAdvancedSchedule reducedSchedule = new KeyAdvancedSchedule();
                                            for (int i = 0; i < QuartzReadDynamicKeyListSizesResult.ScheduleMaxSize; i++)
                                            {
                                                reducedSchedule.Slots.Add(((KeyAdvancedSchedule)scheduleData).Slots[i]);
                                            }
                                            scheduleData = reducedSchedule;
                                        }
                                    }

                                    electronicKey.ScheduleData = scheduleData;
                                }
                            }
                        }
                        // As in the hand-out path, a Revalidation mode leaves the key's validity
                        // mode and dates unchanged and marks the key as revalidable.
                        if (keyValidityMode != KeyValidityMode.Revalidation)
                        {
                            electronicKey.ValidityMode = keyValidityMode;
                            electronicKey.ValidityFrom = validityFrom;
                            electronicKey.ValidityTo = validityTo;
                        }
                        else
                        {
                            electronicKey.Revalidable = true;
                        }
                        electronicKey.UseSchedule = handOut.UseSchedule;
                    }

                    electronicKeysService.UpdateElectronicKey(electronicKey);

                    //Complete the transaction
                    transactionScope.Complete();

                    //Check if any notification appeared after the transaction
                    if (overdueKeyNotificationResult == EntityUpdateNotificationResult.AddedNotification)
                    {
                        MessageManager.Process<OverdueKeysNewNotificationsMessage>(new OverdueKeysNewNotificationsMessage());
                    }
                    if (overdueKeyNotificationResult == EntityUpdateNotificationResult.RemovedNotification)
                    {
                        MessageManager.Process<OverdueKeyNotificationDeletedMessage>(new OverdueKeyNotificationDeletedMessage());
                    }

                    MessageDialogManager.ShowInformation(LanguageManager[92978]);
                }

                //Get the key holder for log
                Person keyHolder = null;
                if (handOut.PersonType == HandOutPersonType.Employee)
                {
                    keyHolder = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(handOut.IDSystem, handOut.IDPerson);
                }
                if (handOut.PersonType == HandOutPersonType.Visitor)
                {
                    keyHolder = ServiceLocator.Current.GetService<IVisitorsService>().GetVisitorByID(handOut.IDSystem, handOut.IDPerson);
                }

                LogManager.LogBusiness(new LogBusinessEditHandOutElectronicKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new HandOutElectronicKeyCustomIDGenerator().GenerateCustomIdentity(electronicKey, keyHolder)), LanguageManager[92998]));

                //Update the lists
                MessageManager.Send<ElectronicKeyUpdatedMessage>(new ElectronicKeyUpdatedMessage(electronicKey));
                ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(handOut.IDSystem, true);
                ServiceLocator.Current.GetService<IKeyListService>().UpdateElement(electronicKey);

                return true; //Tell the caller that the process finished successfuly
            }
            catch (Exception e)
            {
                LogManager.LogException(e);

                MessageDialogManager.ShowError(LanguageManager[93279]);
                return false;
            }
        }

        /// <summary>
        /// Shows the dialog to select a c-key to be handed out
        /// </summary>
        public void ShowSelectHandOutCKeyList()
        {
            ViewSelectHandOutCKeyList dialog = ViewManager.ShowViewDialog<ViewSelectHandOutCKeyList>("/View/HandOut/ViewSelectHandOutCKeyList.xaml");
        }

        /// <summary>
        /// Shows the dialog to select a mechanical or electronic key to be handed out
        /// </summary>
        public void ShowSelectHandOutKeyList()
        {
            ViewSelectHandOutKeyList dialog = ViewManager.ShowViewDialog<ViewSelectHandOutKeyList>("/View/HandOut/ViewSelectHandOutKeyList.xaml");
        }

        /// <summary>
        /// Shows the dialog to select a person (visitor or employee if possible)
        /// </summary>
        /// <param name="keyType">The selected key type that will be handed out</param>
        public void ShowSelectPerson(HandOutKeyType keyType)
        {
            //Select employee if possible

            HandOutPersonType handOutPersonType = HandOutPersonType.None;

            switch (keyType)
            {
                case HandOutKeyType.CKey:
                case HandOutKeyType.MechanicalKey:
                case HandOutKeyType.ElectronicKey:
                    // Every known key type preselects employees. Any other key type leaves None,
                    // which is passed on to the person dialog.
                    handOutPersonType = HandOutPersonType.Employee;
                    break;
            }

            ParameterManager.AddParameter(new HandOutSelectPersonTypeParameter(handOutPersonType, keyType));

            ViewSelectHandOutPersonList dialog = ViewManager.ShowViewDialog<ViewSelectHandOutPersonList>("/View/HandOut/ViewSelectHandOutPersonList.xaml");
        }

        /// <summary>
        /// Shows the dialog to select a predefined hand-out text template
        /// </summary>
        public void ShowSelectHandOutTextTemplateList()
        {
            ParameterManager.AddParameter(new ShowSelectHandOutInTextTemplateParameter(HandOutInTextTemplateType.HandOut));

            ViewSelectHandOutInTextTemplateList dialog = ViewManager.ShowViewDialog<ViewSelectHandOutInTextTemplateList>("/View/HandOutInTextTemplates/ViewSelectHandOutInTextTemplateList.xaml");
        }

        /// <summary>
        /// Shows the changes key accesses dialog
        /// </summary>
        public void ShowChangeKeyAccesses()
        {
            //Show the dialog
            ViewChangeDynamicKeyAccesses dialog = ViewManager.ShowViewDialog<ViewChangeDynamicKeyAccesses>("/View/Lockchart/ViewChangeDynamicKeyAccesses.xaml");
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Builds a 12-character password from a 57-character set that omits look-alike characters
        /// (I, O, l, 0, 1), drawing each character from a cryptographic random generator rather
        /// than System.Random, since the result becomes a real login credential.
        /// </summary>
        private static string GenerateDefaultPassword()
        {
            const string characters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";
            char[] password = new char[12];
            byte[] buffer = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < password.Length; i++)
                {
                    rng.GetBytes(buffer);
                    uint value = BitConverter.ToUInt32(buffer, 0);
                    // Maps a 32-bit random value onto the character set by remainder. With 57
                    // characters, 2^32 is not an exact multiple, so some characters come up very
                    // slightly more often than others; the imbalance is roughly one part in 75
                    // million per draw.
                    password[i] = characters[(int)(value % (uint)characters.Length)];
                }
            }
            return new string(password);
        }

        /// <summary>
        /// Reads the schedule and LOT list capacity from the key on the programming device's key
        /// port. On failure it shows an error and returns null, and callers dereference the result
        /// without checking, so a failed read ends up in the caller's catch block and the
        /// transaction is rolled back.
        /// </summary>
        private CLIQAPIReadKeyListSizes ReadQuartzKeyScheduleAndLotProgrammingSize()
        {
            try
            {
                ICLIQAPI brisaniaAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

                return brisaniaAPI.Information.ReadKeyListSizes(CLIQAPIPDPort.Key);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);

                MessageDialogManager.ShowError(LanguageManager[45377]);

                return null;
            }
        }
        /// <summary>
        /// Returns lastName, or lastName followed by a counter, that no existing user in the system
        /// already has. Example: if "Smith" and "Smith1" exist, the result is "Smith2". The call
        /// recurses once for every taken candidate.
        /// </summary>
        private string GetUniqueUserName(int idSystem, string lastName, int number = 0)
        {
            IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();

            //Handle unique name generation
            string nameToValidate = lastName;
            if (number != 0)
            {
                nameToValidate += number.ToString();
            }

            if (usersService.ExistsUsername(idSystem, nameToValidate, 0))
            {
                number++;

                nameToValidate = lastName + number.ToString();
                string finalName = lastName;
                // When appending the counter would exceed the stored name length, characters are
                // trimmed from the end of the base name until the candidate fits. Example: with a
                // limit of 10, "Montgomery" plus "1" becomes "Montgomer1". If the base name is
                // trimmed to nothing, the loop stops and the result may still be too long.
                while (nameToValidate.Length > DataModelSizes.Users.Name && finalName.Length > 0)
                {
                    finalName = finalName.Substring(0, finalName.Length - 1);
                    nameToValidate = finalName + number.ToString();
                }

                // The trimmed base name is passed on, so later candidates reuse the shortened
                // form. Because number is not zero here, the next call appends the counter itself.
                return GetUniqueUserName(idSystem, finalName, number);
            }

            return nameToValidate;
        }

        #endregion Private methods
    }
}
