// SQL scripts of the DB updates 376 and 377 (configuration table fields).
namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
    internal static class SQLUpdate376
    {
        internal static class res
        {
            internal const string Query = @"ALTER TABLE [configuration].[Configuration] DROP COLUMN IF EXISTS [DefaultEmployeeExpirationPeriod], COLUMN IF EXISTS [DefaultEmployeeExpirationPeriodType]";
        }
    }

    internal static class SQLUpdate377
    {
        internal static class res
        {
            internal const string Query = @"ALTER TABLE [configuration].[Configuration] ADD [HandInDefaultDays] INT NOT NULL DEFAULT(0), [EmployeeValidityDefaultDays] INT NOT NULL DEFAULT(0)";
        }
    }
}
