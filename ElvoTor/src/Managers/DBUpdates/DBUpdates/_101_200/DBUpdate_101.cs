/*
 * Replaces the cylinders.UpdateCylinder stored procedure with a version that also writes
 * ASICVersion, IDExternal, FirmwareVersionA and FirmwareVersionB. The class inherits from
 * DBUpdateBase and does all its work in Execute, which sends one CREATE OR ALTER batch over the
 * supplied connection.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Tags the class with update number 101 and the description shown.
    /// </summary>
    [DBUpdateInformation(101, "Change the stored procedure [cylinders].[UpdateCylinder] to Add ASICVersion, IDExternal and FirmwareVersions A and B and others")]
    public class DBUpdate_101 : DBUpdateBase
    {
        public DBUpdate_101()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [cylinders].[UpdateCylinder]

            // CREATE OR ALTER replaces an existing procedure of this name instead of failing. None
            // of the 21 parameters has a default, so callers must pass all of them. Each row
            // matching @Idk has all 20 data columns overwritten, and a 12-character @IDExternal is
            // cut to 10 when bound.
            const string STORED_PROCEDURE =
               @"CREATE OR ALTER PROCEDURE [cylinders].[UpdateCylinder]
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
   MechanicalKeywayCode=@MechanicalKeywayCode
  ,CylinderType=@CylinderType
  ,ASICVersion=@ASICVersion
  ,Kdesc=@Kdesc
  ,Blank1=@Blank1
  ,Blank2=@Blank2
  ,Blank3=@Blank3
  ,Blank4=@Blank4
  ,KGrp=@KGrp
  ,Marking=@Marking
  ,Cntry=@Cntry
  ,ProjectIdk=@ProjectIdk
  ,AltMarking=@AltMarking
  ,IDExternal=@IDExternal
  ,Idper=@Idper
  ,Kdate=@Kdate
  ,FirmwareVersionA=@FirmwareVersionA
  ,FirmwareVersionB=@FirmwareVersionB
  ,Kwh_point=@Kwh_point
  ,KCR=@KCR
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

            // Runs the whole definition as one batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
