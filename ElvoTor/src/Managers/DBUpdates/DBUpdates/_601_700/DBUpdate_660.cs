/*
 * Redefines the electronic key update procedure so that @ArticleNumber is NVARCHAR(50), the width
 * step 656 gave the column.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 660. It runs one statement with no parameters and replaces the key update procedure
    /// that step 123 defined.
    /// </summary>
    [DBUpdateInformation(660, "Change the stored procedure [electronicKeys].[UpdateElectronicKey] to handle 50 characters for the Article number")]
    public class DBUpdate_660 : DBUpdateBase
    {
        /// <summary>
        /// It sets Marking, AltMarking and ArticleNumber on the row whose Idk matches and stamps
        /// Updated with the server's SYSDATETIME(), so callers pass no timestamp. An Idk that
        /// matches no row updates nothing and raises no error.
        /// </summary>
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [electronicKeys].[UpdateElectronicKey]
    @Idk INT, @Marking VARCHAR(100), @AltMarking VARCHAR(100),
    @ArticleNumber NVARCHAR(50)
AS
BEGIN
    UPDATE [electronicKeys].[ElectronicKeys]
    SET Marking = @Marking, AltMarking = @AltMarking, ArticleNumber = @ArticleNumber, Updated = SYSDATETIME()
    WHERE Idk = @Idk
END";

        public DBUpdate_660() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
