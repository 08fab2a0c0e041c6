namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to create the stored procedure [aesSystems].[DeleteSystem]; the software, groups
    /// and system keys of the system have their own delete procedures
    /// </summary>
    [DBUpdateInformation(138, "Create the stored procedure [aesSystems].[DeleteSystem]")]
    public class DBUpdate_138 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_138()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [aesSystems].[DeleteSystem]

            // Deletes the AES_Systems row of the system given.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [aesSystems].[DeleteSystem]
   @RIDSystem INT
AS
BEGIN
  DELETE [aesSystems].[AES_Systems]
  WHERE Idk = @RIDSystem;
END";

            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
