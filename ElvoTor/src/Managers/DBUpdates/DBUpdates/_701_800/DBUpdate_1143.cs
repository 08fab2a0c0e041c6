/*
 * Redefines [electronicKeys].[UpdateElectronicKey] so that, besides the marking, alternative
 * marking, article number and schedule flag, it also writes IDKeyGroup and IDKeyLine. Execute runs
 * it on every call.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1143, "Change Stored Procedure [electronicKeys].[UpdateElectronicKey] to update the IDKeyGroup and IDKeyLine")]
    public class DBUpdate_1143 : DBUpdateBase
    {
        /// <summary>
        /// Updated is set to the server's SYSDATETIME() on each call. Only the row with the given
        /// Idk changes, and an Idk with no row changes nothing.
        /// </summary>
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [electronicKeys].[UpdateElectronicKey]
    @Idk INT, @Marking VARCHAR(100), @AltMarking VARCHAR(100),
    @ArticleNumber NVARCHAR(50), @UseSchedule BIT, @IDKeyGroup INT, @IDKeyLine INT
AS
BEGIN
    UPDATE [electronicKeys].[ElectronicKeys]
    SET Marking = @Marking, AltMarking = @AltMarking, ArticleNumber = @ArticleNumber, UseSchedule = @UseSchedule, IDKeyGroup = @IDKeyGroup, IDKeyLine = @IDKeyLine, Updated = SYSDATETIME()
    WHERE Idk = @Idk
END";

        public DBUpdate_1143()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsChanged = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }

    }
}
