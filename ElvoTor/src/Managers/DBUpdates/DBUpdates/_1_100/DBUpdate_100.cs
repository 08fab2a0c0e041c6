/*
 * Defines cylinders.CreateCylinder with 21 input parameters and one output, inserting a single
 * Cylinders row that includes ASICVersion, IDExternal and the two firmware version columns.
 * Execute keeps the definition in a constant and runs it over the connection in one batch, and
 * @OutIdk returns SCOPE_IDENTITY() to the caller.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to change the stored procedure [cylinders].[CreateCylinder] for Cylinders Table
    /// to remove KwhOf, KwhProd, KwhRec, CardProfile from the creation SP, but Adding the fields:
    /// ASICVersion
    /// IDExternal
    /// FirmwareVersionA
    /// FirmwareVersionB
    /// </summary>
    [DBUpdateInformation(100, "Change the stored procedure [cylinders].[CreateCylinder] to Add ASICVersion, IDExternal and FirmwareVersions A and B")]
    public class DBUpdate_100 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_100()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [cylinders].[CreateCylinder]

            // The 21 names in the column list and the 21 values match by position, so any change
            // must keep both lists aligned. None of the parameters has a default. @IDExternal and
            // the firmware versions take at most 10 characters, so an 11-character value keeps its
            // first 10. The four new columns must exist, which update 99 ensures.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [cylinders].[CreateCylinder]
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
  ,@OutIdk INT OUT
AS
BEGIN
  INSERT INTO [cylinders].[Cylinders]
  (
   Idk
  ,MechanicalKeywayCode
  ,CylinderType
  ,ASICVersion
  ,Kdesc
  ,Blank1
  ,Blank2
  ,Blank3
  ,Blank4
  ,KGrp
  ,Marking
  ,Cntry
  ,ProjectIdk
  ,AltMarking
  ,IDExternal
  ,Idper
  ,Kdate
  ,FirmwareVersionA
  ,FirmwareVersionB
  ,Kwh_point
  ,KCR
  ) VALUES (
   @Idk
  ,@MechanicalKeywayCode
  ,@CylinderType
  ,@ASICVersion
  ,@Kdesc
  ,@Blank1
  ,@Blank2
  ,@Blank3
  ,@Blank4
  ,@KGrp
  ,@Marking
  ,@Cntry
  ,@ProjectIdk
  ,@AltMarking
  ,@IDExternal
  ,@Idper
  ,@Kdate
  ,@FirmwareVersionA
  ,@FirmwareVersionB
  ,@Kwh_point
  ,@KCR)

  SELECT @OutIdk = SCOPE_IDENTITY();
END";

            // Runs the definition as one batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
