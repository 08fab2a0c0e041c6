/*
 * Widens ElectronicKeys.ArticleNumber to 50 Unicode characters, the size the @ArticleNumber
 * parameter of updates 634 and 635 already uses. Existing values keep their content, and the
 * explicit NULL keeps the column nullable rather than leaving that to the session default.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(656, "Change the column size of the Article Number in Electronic keys to 50 characters")]
    public class DBUpdate_656 : DBUpdateBase
    {
        public DBUpdate_656() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("ALTER TABLE [electronicKeys].[ElectronicKeys] ALTER COLUMN [ArticleNumber] NVARCHAR(50) NULL").Execute();
        }
    }

    #endregion
}
