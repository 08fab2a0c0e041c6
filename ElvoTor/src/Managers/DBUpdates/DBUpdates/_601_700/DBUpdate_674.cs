/*
 * Redefines the key update procedure so that it also writes UseSchedule.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(674, "Change stored procedure [electronicKeys].[UpdateElectronicKey] to handle the field UseSchedule")]
    public class DBUpdate_674 : DBUpdateBase
    {
        /// <summary>
        /// The UPDATE rewrites Marking, AltMarking, ArticleNumber and UseSchedule on the key with
        /// the given Idk and stamps Updated with SYSDATETIME(); an Idk that matches no row updates
        /// nothing and raises no error.
        /// </summary>
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [electronicKeys].[UpdateElectronicKey]
    @Idk INT, @Marking VARCHAR(100), @AltMarking VARCHAR(100),
    @ArticleNumber NVARCHAR(50), @UseSchedule BIT
AS
BEGIN
    UPDATE [electronicKeys].[ElectronicKeys]
    SET Marking = @Marking, AltMarking = @AltMarking, ArticleNumber = @ArticleNumber, UseSchedule = @UseSchedule, Updated = SYSDATETIME()
    WHERE Idk = @Idk
END";

        public DBUpdate_674() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored.
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
