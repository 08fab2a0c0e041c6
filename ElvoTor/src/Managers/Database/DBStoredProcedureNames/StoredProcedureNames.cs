/*
 * Keeps one shared instance of each stored-procedure name group, so data-access code reads names
 * through these static properties. Each instance is created by a static initializer during type
 * initialization, which happens no later than the first read of any property here. Most groups get
 * a fixed lowercase string as their constructor argument, several get Config.Schema, and two use
 * parameterless constructors. Config.Schema is read only during that initialization, so it must
 * hold its final value before anything reads from this class.
 */
namespace ElvoTor.Managers.Database.DBStoredProcedureNames;

/// <summary>
/// Single access point for every stored-procedure name group. Each group is created once, when this
/// class is first touched, from the value of Config.Schema at that moment; a later change to
/// Config.Schema does not reach groups already built.
/// </summary>
public static class StoredProcedureNames
{
    /// <summary>
    /// The private setters keep callers outside this class from swapping a group; every property is
    /// assigned only by its initializer.
    /// </summary>
    public static CountersStoredProcedureNames Counters { get; private set; } =
        new("counters");

    public static SystemsStoredProcedureNames Systems { get; private set; } =
        new("systems");

    public static SystemCountersStoredProcedureNames SystemCounters { get; private set; } =
        new("systemCounters");

    public static CKeysStoredProcedureNames CKeys { get; private set; } =
        new("cKeys");

    public static CylindersStoredProcedureNames Cylinders { get; private set; } =
        new("cylinders");

    public static CylinderGroupsStoredProcedureNames CylinderGroups { get; private set; } =
        new("cylinderGroups");

    /// <summary>
    /// Takes Config.Schema instead of a fixed string, so this group receives whatever Config.Schema
    /// holds when the class is initialized.
    /// </summary>
    public static CLIQCylinderGroupsStoredProcedureNames CLIQCylinderGroups { get; private set; } =
        new(Config.Schema);

    public static KeyLinesStoredProcedureNames KeyLines { get; private set; } =
        new("keyLines");

    public static MechanicalKeysStoredProcedureNames MechanicalKeys { get; private set; } =
        new("mechanicalKeys");

    public static KeyGroupsStoredProcedureNames KeyGroups { get; private set; } =
        new("keyGroups");

    public static ElectronicKeysStoredProcedureNames ElectronicKeys { get; private set; } =
        new("electronicKeys");

    public static UsersStoredProcedureNames Users { get; private set; } =
        new("users");

    /// <summary>
    /// The string is passed to ColumnsStoredProcedureNames, which hands it to its base and puts
    /// Schema in front of each bracketed name; if Schema keeps the value "columns",
    /// CreateUserColumns reads "columns[CreateUserColumns]".
    /// </summary>
    public static ColumnsStoredProcedureNames Columns { get; private set; } =
        new("columns");

    public static ConfigurationStoredProcedureNames Configuration { get; private set; } =
        new("configuration");

    public static UserConfigurationStoredProcedureNames UserConfiguration { get; private set; } =
        new("userConfiguration");

    public static BackwardsStorageStoredProcedureNames BackwardsStorage { get; private set; } =
        new("backwardsStorage");

    /// <summary>
    /// Built without Config.Schema: each of its groups takes the schema of its own table.
    /// </summary>
    public static CLIQAPIStoredProcedureNames CLIQAPI { get; private set; } =
        new();

    public static PersonsStoredProcedureNames Persons { get; private set; } =
        new("persons");

    public static HandOutInTextTemplatesStoredProcedureNames HandOutInTextTemplates { get; private set; } =
        new("handOutTextTemplates");

    public static HandOutsStoredProcedureNames HandOuts { get; private set; } =
        new("handOuts");

    public static HandInsStoredProcedureNames HandIns { get; private set; } =
        new("handIns");

    public static AccessesStoredProcedureNames Accesses { get; private set; } =
        new("accesses");

    /// <summary>
    /// Like CLIQCylinderGroups, this group is built from Config.Schema and not from a string of its
    /// own.
    /// </summary>
    public static OverdueKeysNotificationsStoredProcedureNames OverdueKeysNotifications { get; private set; } =
        new(Config.Schema);

    /// <summary>
    /// Employees and visitors both receive "overduePersonsNotifications", so any difference between
    /// their procedure names must come from their own classes.
    /// </summary>
    public static OverdueEmployeesNotificationsStoredProcedureNames OverdueEmployeesNotifications { get; private set; } =
        new("overduePersonsNotifications");

    public static OverdueVisitorsNotificationsStoredProcedureNames OverdueVisitorsNotifications { get; private set; } =
        new("overduePersonsNotifications");

    public static BackupReminderNotificationsStoredProcedureNames BackupReminderNotifications { get; private set; } =
        new("backupReminderNotifications");

    /// <summary>
    /// Built from Config.Schema; a later change to Config.Schema does not reach this instance.
    /// </summary>
    public static JobsStoredProcedureNames Jobs { get; private set; } =
        new(Config.Schema);

    public static CKeyTasksStoredProcedureNames CKeyTasks { get; private set; } =
        new("cKeyTasks");

    public static AuditTrailCylindersStoredProcedureNames AuditTrailCylinders { get; private set; } =
        new("auditTrailCylinders");

    public static AuditTrailKeysStoredProcedureNames AuditTrailKeys { get; private set; } =
        new("auditTrailKeys");

    public static CLIQSecInfoStoredProcedureNames CLIQSecInfo { get; private set; } =
        new("cliqSecInfo");

    public static ScheduleTemplatesStoredProcedureNames ScheduleTemplates { get; private set; } =
        new("scheduleTemplates");

    public static EventsStoredProcedureNames Events { get; private set; } =
        new("events");

    public static RemotePDsStoredProcedureNames RemotePDs { get; private set; } =
        new(Config.Schema);

    /// <summary>
    /// Uses the parameterless constructor, as CLIQAPI does, so no schema string from this class
    /// reaches it.
    /// </summary>
    public static AesSystemKeysStoredProcedureNames AesSystemKeys { get; private set; } =
        new();

    public static EncryptedFirmwaresStoredProcedureNames EncryptedFirmwares { get; private set; } =
        new(Config.Schema);

    public static ControllersStoredProcedureNames Controllers { get; private set; } =
        new("controllers");

    /// <summary>
    /// Firmware upgrade sessions and their items are separate groups, each built from the same
    /// schema value as the rest.
    /// </summary>
    public static CylinderFirmwareUpgradeSessionsStoredProcedureNames CylinderFirmwareUpgradeSessions { get; private set; } =
        new(Config.Schema);

    /// <summary>
    /// Receives the same Config.Schema value as the sessions group above, read once during the same
    /// type initialization.
    /// </summary>
    public static CylinderFirmwareUpgradeSessionItemsStoredProcedureNames CylinderFirmwareUpgradeSessionItems { get; private set; } =
        new(Config.Schema);

    public static ControllerTaskReceivedNotificationsStoredProcedureNames ControllerTaskReceivedNotifications { get; private set; } =
        new("controllerTaskReceivedNotifications");

    /// <summary>
    /// The last initializer in the class; it also reads Config.Schema, so the same value feeds
    /// every group built from Config.Schema.
    /// </summary>
    public static RevalidatedKeysNotificationsStoredProcedureNames RevalidatedKeysNotifications { get; private set; } =
        new(Config.Schema);
}
