/*
 * Adds the nullable NVARCHAR(MAX) column [LicensedMKS] to [configuration].[Configuration], and
 * existing rows get NULL in it. SQL Server rejects the ALTER if the column already exists.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1144, "Add column LicensedMKS to configuration table")]
    public class DBUpdate_1144 : DBUpdateBase
    {
        public DBUpdate_1144()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsChanged = connection.CreateQuery("ALTER TABLE [configuration].[Configuration] ADD [LicensedMKS] NVARCHAR(MAX) NULL").Execute();
        }

    }
}
