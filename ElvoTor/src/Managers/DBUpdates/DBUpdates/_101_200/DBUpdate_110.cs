/*
 * Redefines cylinders.UpdateCylinder through CREATE OR ALTER with the 21-parameter signature, so
 * the procedure overwrites all twenty data columns of the matching Cylinders row and stamps
 * Updated with the server time. Execute keeps the definition in a constant and sends it over the
 * connection in one batch.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to change the stored procedure [cylinders].[UpdateCylinder] to allow changing
    /// the Cylinder Type
    /// </summary>
    [DBUpdateInformation(110, "Change the stored procedure [cylinders].[UpdateCylinder] to allow changing Marking and AltMarking fields")]
    public class DBUpdate_110 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_110()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [cylinders].[UpdateCylinder]

            // Every SET column is written on each call, so changing only CylinderType still needs
            // current values for the other 19. Passing NULL for Kdesc stores NULL or fails,
            // depending on that column's nullability. Rows are matched on Idk; no match updates
            // nothing.
            const string STORED_PROCEDURE =
               @"CREATE OR ALTER PROCEDURE  [cylinders].[UpdateCylinder]
   @Idk INT
  ,@MechanicalKeywayCode int
  ,@CylinderType int
  ,@ASICVersion varchar(20)
  ,@Kdesc varchar(100)
  ,@Blank1 varchar(50)
  ,@Blank2 varchar(50)
  ,@Blank3 varchar(50)
  ,@Blank4 varchar(50)
  ,@KGrp int
  ,@Marking varchar (100)
  ,@Cntry int
  ,@ProjectIdk INT
  ,@AltMarking varchar (100)
  ,@IDExternal varchar(10)
  ,@Idper int
  ,@Kdate datetime
  ,@FirmwareVersionA varchar(10)
  ,@FirmwareVersionB varchar(10)
  ,@Kwh_point int
  ,@KCR int
AS
BEGIN
  UPDATE [cylinders].[Cylinders]
  SET
   MechanicalKeywayCode = @MechanicalKeywayCode
  ,CylinderType = @CylinderType
  ,ASICVersion = @ASICVersion
  ,Kdesc = @Kdesc
  ,Blank1 = @Blank1
  ,Blank2 = @Blank2
  ,Blank3 = @Blank3
  ,Blank4 = @Blank4
  ,KGrp = @KGrp
  ,Marking = @Marking
  ,Cntry = @Cntry
  ,ProjectIdk = @ProjectIdk
  ,AltMarking = @AltMarking
  ,IDExternal = @IDExternal
  ,Idper = @Idper
  ,Kdate = @Kdate
  ,FirmwareVersionA = @FirmwareVersionA
  ,FirmwareVersionB = @FirmwareVersionB
  ,Kwh_point = @Kwh_point
  ,KCR = @KCR
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

            // Executes the batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
