/*
 * Adds an ArticleNumber column of up to 20 Unicode characters to electronicKeys.ElectronicKeys.
 * The column is nullable, so existing rows get NULL without needing a default. Update 656 later
 * widens it to 50 characters.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(633, "Add field ArticleNumber to the electronic keys table")]
    public class DBUpdate_633 : DBUpdateBase
    {
        public DBUpdate_633() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("ALTER TABLE [electronicKeys].[ElectronicKeys] ADD [ArticleNumber] NVARCHAR(20) NULL").Execute();
        }
    }

    #endregion
}
