/*
 * Gives backup data parts one shared, lazily filled set of collaborators: a hexadecimal helper,
 * the database manager, two services and many transceivers. Each protected property checks its own
 * private static field and fills it only when that field is null. The hexadecimal helper is built
 * with new; every other object comes from ServiceLocator.Current, asked for the matching interface
 * type. Because the fields are static, once a field is non-null, every instance of this class and
 * of any derived class gets that same object. Nothing is looked up at construction, so the locator
 * only has to be ready before a property is first read.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Messages;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Hexadecimal;

namespace ElvoTor.FileFormats.Backup.DataParts.Base
{
	/// <summary>
	/// Base for backup data parts. It holds no instance state, only protected accessors over the
	/// static caches, so code in derived classes reaches the database, services and transceivers
	/// through these properties instead of resolving them itself.
	/// </summary>
	public class MBDataPart
	{
        #region Variables and Properties

        /// <summary>
        /// HEXADECIMAL UTILS
        /// </summary>
        private static HexadecimalUtils _hexadecimalUtils = null;
        /// <summary>
        /// Unlike the other accessors, this one creates its object with new rather than asking the
        /// service locator, so it needs no registration and does not depend on
        /// ServiceLocator.Current.
        /// </summary>
        protected HexadecimalUtils HexadecimalUtils
        {
            get
            {
                // A null field means the helper has not been built yet. Nothing here sets it back
                // to null, so after the first read every instance keeps getting the one helper
                // object.
                if(_hexadecimalUtils == null)
                {
                    _hexadecimalUtils = new HexadecimalUtils();
                }

                return _hexadecimalUtils;
            }
        }

        /// <summary>
        /// Database Manager
        /// </summary>
        private static IDatabaseManager _databaseManager = null;
        /// <summary>
        /// The database manager is resolved from the locator on the first read. The same check,
        /// resolve and return pattern repeats for every property below, each with its own static
        /// field and interface type.
        /// </summary>
        protected IDatabaseManager DatabaseManager
        {
            get
            {
                // If the locator hands back null, the field stays null, so the next read asks the
                // locator again instead of keeping the empty result.
                if(_databaseManager == null)
                {
                    // ServiceLocator.Current is read at the moment of first access, so whichever
                    // locator is current then supplies the object that all later reads return.
                    _databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
                }

                return _databaseManager;
            }
        }

        /// <summary>
        /// Configuration Transceiver Reference:
        /// </summary>
        private static IConfigurationTransceiver _configurationTransceiver = null;
        /// <summary>
        /// Configuration transceiver cache. Reading the property is what triggers resolution, so a
        /// derived class that never touches it never makes the locator resolve this interface.
        /// </summary>
        protected IConfigurationTransceiver ConfigurationTransceiver
        {
            get
            {
                if(_configurationTransceiver == null)
                {
                    _configurationTransceiver = ServiceLocator.Current.GetService<IConfigurationTransceiver>();
                }

                return _configurationTransceiver;
            }
        }

        /// <summary>
        /// Counters Transceiver Reference:
        /// </summary>
        private static ICountersTransceiver _countersTransceiver = null;
        /// <summary>
        /// Counters transceiver. The static field is shared by every subclass of MBDataPart, so
        /// whichever subclass reads it first resolves it for all of them.
        /// </summary>
        protected ICountersTransceiver CountersTransceiver
        {
            get
            {
                if(_countersTransceiver == null)
                {
                    _countersTransceiver = ServiceLocator.Current.GetService<ICountersTransceiver>();
                }

                return _countersTransceiver;
            }
        }

        /// <summary>
        /// HandOutTextTemplates Transceiver Reference:
        /// </summary>
        private static IHandOutInTextTemplatesTransceiver _handOutInTextTemplatesTransceiver = null;
        /// <summary>
        /// Resolves IHandOutInTextTemplatesTransceiver; the field, the property and the interface
        /// all carry the HandOutIn wording, so search by that full name when tracing usages.
        /// </summary>
        protected IHandOutInTextTemplatesTransceiver HandOutInTextTemplatesTransceiver
        {
            get
            {
                if(_handOutInTextTemplatesTransceiver == null)
                {
                    _handOutInTextTemplatesTransceiver = ServiceLocator.Current.GetService<IHandOutInTextTemplatesTransceiver>();
                }

                return _handOutInTextTemplatesTransceiver;
            }
        }

        /// <summary>
        /// Systems Transceiver Reference:
        /// </summary>
        private static ISystemsTransceiver _systemsTransceiver = null;
        /// <summary>
        /// Systems transceiver. It is cached apart from SystemsService further down, and the two
        /// are looked up as different interfaces, so one being set says nothing about the other.
        /// </summary>
        protected ISystemsTransceiver SystemsTransceiver
        {
            get
            {
                if(_systemsTransceiver == null)
                {
                    _systemsTransceiver = ServiceLocator.Current.GetService<ISystemsTransceiver>();
                }

                return _systemsTransceiver;
            }
        }

        /// <summary>
        /// Users Transceiver Reference:
        /// </summary>
        private static IUsersTransceiver _usersTransceiver = null;
        /// <summary>
        /// Users transceiver, resolved independently of the UsersService accessor that follows it.
        /// </summary>
        protected IUsersTransceiver UsersTransceiver
        {
            get
            {
                if(_usersTransceiver == null)
                {
                    _usersTransceiver = ServiceLocator.Current.GetService<IUsersTransceiver>();
                }

                return _usersTransceiver;
            }
        }
        /// <summary>
        /// Users Service Reference:
        /// </summary>
        private static IUsersService _usersService = null;
        /// <summary>
        /// A service rather than a transceiver, but cached the same way. The two user accessors
        /// fill separate fields, so one can hold an object while the other is still null.
        /// </summary>
        protected IUsersService UsersService
        {
            get
            {
                if(_usersService == null)
                {
                    _usersService = ServiceLocator.Current.GetService<IUsersService>();
                }

                return _usersService;
            }
        }

        /// <summary>
        /// UserConfiguration Transceiver Reference:
        /// </summary>
        private static IUserConfigurationTransceiver _userConfigurationTransceiver = null;
        /// <summary>
        /// User configuration transceiver, looked up by IUserConfigurationTransceiver on first read
        /// and kept in its own static field afterwards.
        /// </summary>
        protected IUserConfigurationTransceiver UserConfigurationTransceiver
        {
            get
            {
                if(_userConfigurationTransceiver == null)
                {
                    _userConfigurationTransceiver = ServiceLocator.Current.GetService<IUserConfigurationTransceiver>();
                }

                return _userConfigurationTransceiver;
            }
        }

        /// <summary>
        /// Persons Transceiver Reference:
        /// </summary>
        private static IPersonsTransceiver _personsTransceiver = null;
        /// <summary>
        /// Persons transceiver; follows the same first-read lookup, and the object it returns is
        /// the one every data part instance shares.
        /// </summary>
        protected IPersonsTransceiver PersonsTransceiver
        {
            get
            {
                if(_personsTransceiver == null)
                {
                    _personsTransceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>();
                }

                return _personsTransceiver;
            }
        }

        /// <summary>
        /// Keys Transceiver Reference:
        /// </summary>
        private static ICKeysTransceiver _keysTransceiver = null;
        /// <summary>
        /// Backed by the field _keysTransceiver although the property is named CKeysTransceiver.
        /// When editing, pair field and property by the type ICKeysTransceiver rather than by name.
        /// </summary>
        protected ICKeysTransceiver CKeysTransceiver
        {
            get
            {
                if(_keysTransceiver == null)
                {
                    // The lookup type here is ICKeysTransceiver, with the C prefix, not a plain
                    // keys interface.
                    _keysTransceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>();
                }

                return _keysTransceiver;
            }
        }

        /// <summary>
        /// KeyLines Transceiver Reference:
        /// </summary>
        private static IKeyLinesTransceiver _keyLinesTransceiver = null;
        /// <summary>
        /// Key lines transceiver; resolved on first read and cached for all instances like the
        /// others.
        /// </summary>
        protected IKeyLinesTransceiver KeyLinesTransceiver
        {
            get
            {
                if(_keyLinesTransceiver == null)
                {
                    _keyLinesTransceiver = ServiceLocator.Current.GetService<IKeyLinesTransceiver>();
                }

                return _keyLinesTransceiver;
            }
        }

        /// <summary>
        /// MechanicalKeys Transceiver Reference
        /// </summary>
        private static IMechanicalKeysTransceiver _mechanicalKeysTransceiver = null;
        /// <summary>
        /// Mechanical keys transceiver. Its field is assigned only inside this getter, so the null
        /// check covers every way it can get a value.
        /// </summary>
        protected IMechanicalKeysTransceiver MechanicalKeysTransceiver
        {
            get
            {
                if(_mechanicalKeysTransceiver == null)
                {
                    _mechanicalKeysTransceiver = ServiceLocator.Current.GetService<IMechanicalKeysTransceiver>();
                }

                return _mechanicalKeysTransceiver;
            }
        }

        /// <summary>
        /// KeyGroups Transceiver Reference
        /// </summary>
        private static IKeyGroupsTransceiver _keyGroupsTransceiver = null;
        /// <summary>
        /// Key groups transceiver, resolved through IKeyGroupsTransceiver the first time any data
        /// part reads it.
        /// </summary>
        protected IKeyGroupsTransceiver KeyGroupsTransceiver
        {
            get
            {
                if(_keyGroupsTransceiver == null)
                {
                    _keyGroupsTransceiver = ServiceLocator.Current.GetService<IKeyGroupsTransceiver>();
                }

                return _keyGroupsTransceiver;
            }
        }

        /// <summary>
        /// ElectronicKeys Transceiver Reference
        /// </summary>
        private static IElectronicKeysTransceiver _electronicKeysTransceiver = null;
        /// <summary>
        /// Electronic keys transceiver; the getter has the same null check, lookup and return
        /// sequence as the rest, only without the blank line before the return.
        /// </summary>
        protected IElectronicKeysTransceiver ElectronicKeysTransceiver
        {
            get
            {
                if(_electronicKeysTransceiver == null)
                {
                    _electronicKeysTransceiver = ServiceLocator.Current.GetService<IElectronicKeysTransceiver>();
                }
                return _electronicKeysTransceiver;
            }
        }

        /// <summary>
        /// HandOuts Transceiver Reference
        /// </summary>
        private static IHandOutsTransceiver _handOutsTransceiver = null;
        /// <summary>
        /// Hand-outs transceiver, cached in its own static field separate from the hand-ins
        /// accessor below.
        /// </summary>
        protected IHandOutsTransceiver HandOutsTransceiver
        {
            get
            {
                if(_handOutsTransceiver == null)
                {
                    _handOutsTransceiver = ServiceLocator.Current.GetService<IHandOutsTransceiver>();
                }

                return _handOutsTransceiver;
            }
        }

        /// <summary>
        /// HandIns Transceiver Reference
        /// </summary>
        private static IHandInsTransceiver _handInsTransceiver = null;
        /// <summary>
        /// Hand-ins transceiver; a data part using both hand-outs and hand-ins may trigger two
        /// separate lookups on first use.
        /// </summary>
        protected IHandInsTransceiver HandInsTransceiver
        {
            get
            {
                if(_handInsTransceiver == null)
                {
                    _handInsTransceiver = ServiceLocator.Current.GetService<IHandInsTransceiver>();
                }

                return _handInsTransceiver;
            }
        }

        /// <summary>
        /// OverdueKeyNotifications Transceiver Reference
        /// </summary>
        private static IOverdueKeysNotificationsTransceiver _overdueKeyNotificationsTransceiver = null;
        /// <summary>
        /// The interface name says OverdueKeys in the plural while the field and property say
        /// OverdueKey; all three refer to the same cached object.
        /// </summary>
        protected IOverdueKeysNotificationsTransceiver OverdueKeyNotificationsTransceiver
        {
            get
            {
                if(_overdueKeyNotificationsTransceiver == null)
                {
                    _overdueKeyNotificationsTransceiver = ServiceLocator.Current.GetService<IOverdueKeysNotificationsTransceiver>();
                }

                return _overdueKeyNotificationsTransceiver;
            }
        }

        /// <summary>
        /// OverdueEmployeeNotifications Transceiver Reference
        /// </summary>
        private static IOverdueEmployeesNotificationsTransceiver _overdueEmployeeNotificationsTransceiver = null;
        /// <summary>
        /// Overdue employee notifications. The interface type is plural Employees, the member names
        /// singular; it shares nothing with the overdue key or visitor accessors.
        /// </summary>
        protected IOverdueEmployeesNotificationsTransceiver OverdueEmployeeNotificationsTransceiver
        {
            get
            {
                if(_overdueEmployeeNotificationsTransceiver == null)
                {
                    _overdueEmployeeNotificationsTransceiver = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsTransceiver>();
                }

                return _overdueEmployeeNotificationsTransceiver;
            }
        }

        /// <summary>
        /// OverdueVisitorNotifications Transceiver Reference
        /// </summary>
        private static IOverdueVisitorsNotificationsTransceiver _overdueVisitorNotificationsTransceiver = null;
        /// <summary>
        /// Overdue visitor notifications, resolved through IOverdueVisitorsNotificationsTransceiver
        /// and cached separately from the other two overdue accessors.
        /// </summary>
        protected IOverdueVisitorsNotificationsTransceiver OverdueVisitorNotificationsTransceiver
        {
            get
            {
                if(_overdueVisitorNotificationsTransceiver == null)
                {
                    _overdueVisitorNotificationsTransceiver = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsTransceiver>();
                }

                return _overdueVisitorNotificationsTransceiver;
            }
        }

        /// <summary>
        /// BackupReminderNotifications Transceiver Reference
        /// </summary>
        private static IBackupReminderNotificationsTransceiver _backupReminderNotificationsTransceiver = null;
        /// <summary>
        /// Backup reminder notifications transceiver; same lazy lookup, one shared object for every
        /// data part once resolved.
        /// </summary>
        protected IBackupReminderNotificationsTransceiver BackupReminderNotificationsTransceiver
        {
            get
            {
                if(_backupReminderNotificationsTransceiver == null)
                {
                    _backupReminderNotificationsTransceiver = ServiceLocator.Current.GetService<IBackupReminderNotificationsTransceiver>();
                }

                return _backupReminderNotificationsTransceiver;
            }
        }

        /// <summary>
        /// Cylinders Transceiver Reference
        /// </summary>
        private static ICylindersTransceiver _cylindersTransceiver = null;
        /// <summary>
        /// Cylinders transceiver, looked up by ICylindersTransceiver on first read.
        /// </summary>
        protected ICylindersTransceiver CylindersTransceiver
        {
            get
            {
                if(_cylindersTransceiver == null)
                {
                    _cylindersTransceiver = ServiceLocator.Current.GetService<ICylindersTransceiver>();
                }

                return _cylindersTransceiver;
            }
        }

        /// <summary>
        /// CylinderGroups Transceiver Reference
        /// </summary>
        private static ICylinderGroupsTransceiver _cylinderGroupsTransceiver = null;
        /// <summary>
        /// Cylinder groups transceiver. It is a different interface and a different cache from the
        /// CLIQ cylinder groups accessor that follows.
        /// </summary>
        protected ICylinderGroupsTransceiver CylinderGroupsTransceiver
        {
            get
            {
                if(_cylinderGroupsTransceiver == null)
                {
                    _cylinderGroupsTransceiver = ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>();
                }

                return _cylinderGroupsTransceiver;
            }
        }

        /// <summary>
        /// CLIQCylinderGroups Transceiver Reference
        /// </summary>
        private static ICLIQCylinderGroupsTransceiver _cliqCylinderGroupsTransceiver = null;
        /// <summary>
        /// Resolves ICLIQCylinderGroupsTransceiver into its own field, independent of the plain
        /// cylinder groups cache above.
        /// </summary>
        protected ICLIQCylinderGroupsTransceiver CLIQCylinderGroupsTransceiver
        {
            get
            {
                if(_cliqCylinderGroupsTransceiver == null)
                {
                    _cliqCylinderGroupsTransceiver = ServiceLocator.Current.GetService<ICLIQCylinderGroupsTransceiver>();
                }

                return _cliqCylinderGroupsTransceiver;
            }
        }

        /// <summary>
        /// Accesses Transceiver Reference
        /// </summary>
        private static IAccessesTransceiver _accessesTransceiver = null;
        /// <summary>
        /// Accesses transceiver; like every accessor here it is protected, so only this class and
        /// its subclasses can read it.
        /// </summary>
        protected IAccessesTransceiver AccessesTransceiver
        {
            get
            {
                if(_accessesTransceiver == null)
                {
                    _accessesTransceiver = ServiceLocator.Current.GetService<IAccessesTransceiver>();
                }

                return _accessesTransceiver;
            }
        }

        /// <summary>
        /// Personnel Jobs Transceiver
        /// </summary>
        private static IJobsTransceiver _jobsTransceiver = null;
        /// <summary>
        /// The summary calls this the personnel jobs transceiver; the type actually resolved is
        /// IJobsTransceiver.
        /// </summary>
        protected IJobsTransceiver JobsTransceiver
        {
            get
            {
                if(_jobsTransceiver == null)
                {
                    _jobsTransceiver = ServiceLocator.Current.GetService<IJobsTransceiver>();
                }

                return _jobsTransceiver;
            }
        }

        /// <summary>
        /// CKeyTasks Transceiver Reference
        /// </summary>
        private static ICKeyTasksTransceiver _keyTasksTransceiver = null;
        /// <summary>
        /// Backed by _keyTasksTransceiver while the property is CKeyTasksTransceiver, so the field
        /// name drops the C that the type and property carry.
        /// </summary>
        protected ICKeyTasksTransceiver CKeyTasksTransceiver
        {
            get
            {
                if(_keyTasksTransceiver == null)
                {
                    _keyTasksTransceiver = ServiceLocator.Current.GetService<ICKeyTasksTransceiver>();
                }

                return _keyTasksTransceiver;
            }
        }

        /// <summary>
        /// AuditTrailCylinders transceiver
        /// </summary>
        private static IAuditTrailCylindersTransceiver _auditTrailCylindersTransceiver = null;
        /// <summary>
        /// Audit trail cylinders transceiver, cached separately from the audit trail keys accessor
        /// below.
        /// </summary>
        protected IAuditTrailCylindersTransceiver AuditTrailCylindersTransceiver
        {
            get
            {
                if(_auditTrailCylindersTransceiver == null)
                {
                    _auditTrailCylindersTransceiver = ServiceLocator.Current.GetService<IAuditTrailCylindersTransceiver>();
                }

                return _auditTrailCylindersTransceiver;
            }
        }

        /// <summary>
        /// AuditTrailKeys transceiver
        /// </summary>
        private static IAuditTrailKeysTransceiver _auditTrailKeysTransceiver = null;
        /// <summary>
        /// Audit trail keys transceiver; resolved on first read through IAuditTrailKeysTransceiver.
        /// </summary>
        protected IAuditTrailKeysTransceiver AuditTrailKeysTransceiver
        {
            get
            {
                if(_auditTrailKeysTransceiver == null)
                {
                    _auditTrailKeysTransceiver = ServiceLocator.Current.GetService<IAuditTrailKeysTransceiver>();
                }

                return _auditTrailKeysTransceiver;
            }
        }

        /// <summary>
        /// CLIQSecInfo transceiver
        /// </summary>
        private static ICLIQSecInfoTransceiver _cliqSecInfoTransceiver = null;
        /// <summary>
        /// CLIQ security info transceiver, filled from the locator the first time it is read and
        /// then shared by all instances.
        /// </summary>
        protected ICLIQSecInfoTransceiver CLIQSecInfoTransceiver
        {
            get
            {
                if(_cliqSecInfoTransceiver == null)
                {
                    _cliqSecInfoTransceiver = ServiceLocator.Current.GetService<ICLIQSecInfoTransceiver>();
                }

                return _cliqSecInfoTransceiver;
            }
        }

        /// <summary>
        /// Columns transceiver
        /// </summary>
        private static IColumnsTransceiver _columnsTransceiver = null;
        /// <summary>
        /// Columns transceiver; same null check and lookup, with no other logic in the getter.
        /// </summary>
        protected IColumnsTransceiver ColumnsTransceiver
        {
            get
            {
                if(_columnsTransceiver == null)
                {
                    _columnsTransceiver = ServiceLocator.Current.GetService<IColumnsTransceiver>();
                }

                return _columnsTransceiver;
            }
        }

        /// <summary>
        /// SystemCounters transceiver
        /// </summary>
        private static ISystemCountersTransceiver _systemCountersTransceiver = null;
        /// <summary>
        /// System counters transceiver. It is a separate interface and a separate cache from
        /// CountersTransceiver near the top.
        /// </summary>
        protected ISystemCountersTransceiver SystemCountersTransceiver
        {
            get
            {
                if(_systemCountersTransceiver == null)
                {
                    _systemCountersTransceiver = ServiceLocator.Current.GetService<ISystemCountersTransceiver>();
                }

                return _systemCountersTransceiver;
            }
        }

        /// <summary>
        /// ScheduleTemplates transceiver
        /// </summary>
        private static IScheduleTemplatesTransceiver _scheduletemplatesTransceiver = null;
        /// <summary>
        /// The field is spelled _scheduletemplatesTransceiver in lower case; it is still the one
        /// backing ScheduleTemplatesTransceiver.
        /// </summary>
        protected IScheduleTemplatesTransceiver ScheduleTemplatesTransceiver
        {
            get
            {
                if(_scheduletemplatesTransceiver == null)
                {
                    _scheduletemplatesTransceiver = ServiceLocator.Current.GetService<IScheduleTemplatesTransceiver>();
                }

                return _scheduletemplatesTransceiver;
            }
        }

        /// <summary>
        /// Events transceiver
        /// </summary>
        private static IEventsTransceiver _eventsTransceiver = null;
        /// <summary>
        /// Events transceiver, resolved via IEventsTransceiver on first access.
        /// </summary>
        protected IEventsTransceiver EventsTransceiver
        {
            get
            {
                if(_eventsTransceiver == null)
                {
                    _eventsTransceiver = ServiceLocator.Current.GetService<IEventsTransceiver>();
                }

                return _eventsTransceiver;
            }
        }

        

        /// <summary>
        /// Systems service
        /// </summary>
        private static ISystemsService _systemsService = null;
        /// <summary>
        /// Systems service. It sits among the transceivers but is a service interface, cached apart
        /// from SystemsTransceiver.
        /// </summary>
        protected ISystemsService SystemsService
        {
            get
            {
                if(_systemsService == null)
                {
                    _systemsService = ServiceLocator.Current.GetService<ISystemsService>();
                }

                return _systemsService;
            }
        }

        /// <summary>
        /// RemotePD transceiver
        /// </summary>
        private static IRemotePDsTransceiver _remotePDTransceiver = null;
        /// <summary>
        /// Backed by the singular field _remotePDTransceiver while the property and interface use
        /// the plural RemotePDs.
        /// </summary>
        protected IRemotePDsTransceiver RemotePDsTransceiver
        {
            get
            {
                if(_remotePDTransceiver == null)
                {
                    // The locator is asked for IRemotePDsTransceiver, the plural interface name,
                    // even though the field name is singular.
                    _remotePDTransceiver = ServiceLocator.Current.GetService<IRemotePDsTransceiver>();
                }

                return _remotePDTransceiver;
            }
        }

        /// <summary>
        /// Controllers transceiver
        /// </summary>
        private static IControllersTransceiver _controllersTransceiver = null;
        /// <summary>
        /// Controllers transceiver; the only getter written with a space after if, with the same
        /// behaviour as the rest.
        /// </summary>
        protected IControllersTransceiver ControllersTransceiver
        {
            get
            {
                if (_controllersTransceiver == null)
                {
                    _controllersTransceiver = ServiceLocator.Current.GetService<IControllersTransceiver>();
                }

                return _controllersTransceiver;
            }
        }

        /// <summary>
        /// EncryptedFirmwares transceiver
        /// </summary>
        private static IEncryptedFirmwaresTransceiver _encryptedFirmwaresTransceiver = null;
        /// <summary>
        /// Encrypted firmwares transceiver, looked up by IEncryptedFirmwaresTransceiver the first
        /// time any data part reads it.
        /// </summary>
        protected IEncryptedFirmwaresTransceiver EncryptedFirmwaresTransceiver
        {
            get
            {
                if(_encryptedFirmwaresTransceiver == null)
                {
                    _encryptedFirmwaresTransceiver = ServiceLocator.Current.GetService<IEncryptedFirmwaresTransceiver>();
                }

                return _encryptedFirmwaresTransceiver;
            }
        }

        /// <summary>
        /// CylinderFirmwareUpgradeSessions transceiver
        /// </summary>
        private static ICylinderFirmwareUpgradeSessionsTransceiver _cylinderFirmwareUpgradeSessionsTransceiver = null;
        /// <summary>
        /// Firmware upgrade sessions and session items are resolved as two separate interfaces, so
        /// code that needs both reads two properties and may cause two lookups.
        /// </summary>
        protected ICylinderFirmwareUpgradeSessionsTransceiver CylinderFirmwareUpgradeSessionsTransceiver
        {
            get
            {
                if(_cylinderFirmwareUpgradeSessionsTransceiver == null)
                {
                    _cylinderFirmwareUpgradeSessionsTransceiver = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionsTransceiver>();
                }

                return _cylinderFirmwareUpgradeSessionsTransceiver;
            }
        }
        /// <summary>
        /// CylinderFirmwareUpgradeSessionItems transceiver
        /// </summary>
        private static ICylinderFirmwareUpgradeSessionItemsTransceiver _cylinderFirmwareUpgradeSessionItemsTransceiver = null;
        /// <summary>
        /// Session items transceiver, the last accessor. It uses the same lazy static cache, so
        /// once non-null it is shared by all instances.
        /// </summary>
        protected ICylinderFirmwareUpgradeSessionItemsTransceiver CylinderFirmwareUpgradeSessionItemsTransceiver
        {
            get
            {
                if(_cylinderFirmwareUpgradeSessionItemsTransceiver == null)
                {
                    _cylinderFirmwareUpgradeSessionItemsTransceiver = ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsTransceiver>();
                }

                return _cylinderFirmwareUpgradeSessionItemsTransceiver;
            }
        }
        #endregion
    }
}
