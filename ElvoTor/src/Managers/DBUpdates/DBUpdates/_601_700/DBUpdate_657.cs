/*
 * Widens cylinders.Cylinders.ArticleNumber to NVARCHAR(50) by running the SQL_ALTER constant as
 * one query. Widening keeps existing values, and stating NULL keeps the column nullable instead of
 * taking the session's default nullability.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(657, "Change the column size of the Article Number in Cylinders to 50 characters")]
    public class DBUpdate_657 : DBUpdateBase
    {
        private const string SQL_ALTER = @"ALTER TABLE [cylinders].[Cylinders] ALTER COLUMN [ArticleNumber] NVARCHAR(50) NULL";

        public DBUpdate_657() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_ALTER).Execute();
        }
    }

    #endregion
}
