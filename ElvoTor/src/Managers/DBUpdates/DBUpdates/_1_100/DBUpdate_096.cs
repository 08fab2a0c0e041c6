/*
 * Defines keyLines.UpdateKeyLine with a single @Marking input, setting Marking on one KeyLines
 * row; update 109 redefines it to set AltMarking too.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    [DBUpdateInformation(96, "Create the stored procedure [keyLines].[UpdateKeyLine]")]
    public class DBUpdate_096 : DBUpdateBase
    {
        public DBUpdate_096()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [keyLines].[UpdateKeyLine]

            // AltMarking stays untouched, and an unmatched @Idk updates no rows.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [keyLines].[UpdateKeyLine]
   @Idk INT
  ,@Marking varchar (100)
AS
BEGIN
  UPDATE [keyLines].[KeyLines]
  SET    
   Marking=@Marking
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
