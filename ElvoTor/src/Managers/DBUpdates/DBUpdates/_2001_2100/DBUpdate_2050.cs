namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Adds to the audit trail tables of steps 510 and 512 the columns that the audit trail procedures
    /// write and read.
    /// </summary>
    [DBUpdateInformation(2050, "Add the audit trail columns of the program to the key and cylinder audit trail tables")]
    public class DBUpdate_2050 : DBUpdateBase
    {
        private const string ALT_AUDIT_TRAIL_KEYS = @"ALTER TABLE [auditTrailKeys].[CurrentProject] ADD [IDElectronicKey] INT NULL, [DateTime] DATETIME NULL, [Command] TINYINT NULL, [CommandResult] TINYINT NULL";

        private const string ALT_AUDIT_TRAIL_CYLINDERS = @"ALTER TABLE [auditTrailCylinders].[CurrentProject] ADD [IDElectronicKey] INT NULL, [IDKeyHolder] INT NULL, [DateTime] DATETIME NULL, [Command] TINYINT NULL, [CommandResult] TINYINT NULL";

        public DBUpdate_2050()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(ALT_AUDIT_TRAIL_KEYS).Execute();
            connection.CreateQuery(ALT_AUDIT_TRAIL_CYLINDERS).Execute();
        }
    }
}
