/*
 * Defines cylinders.UpdateCylinder in its 17-parameter form, which overwrites sixteen data columns
 * of the Cylinders row matching @Idk and stamps Updated with the server time.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Update number 91.
    /// </summary>
    [DBUpdateInformation(91, "Create the stored procedure [cylinders].[UpdateCylinder]")]
    public class DBUpdate_091 : DBUpdateBase
    {
        public DBUpdate_091()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region stored procedure [cylinders].[UpdateCylinder]

            // No parameter has a default, so every call passes all 17. Updates 101 and 110
            // redefine this procedure with CREATE OR ALTER and four more parameters, after which
            // callers using this list fail for missing arguments.
            const string STORED_PROCEDURE =
               @"CREATE PROCEDURE [cylinders].[UpdateCylinder]
   @Idk INT
  ,@MechanicalKeywayCode int
  ,@CylinderType int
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
  ,@Idper int
  ,@Kdate datetime
  ,@Kwh_point int
  ,@KCR int
AS
BEGIN
  UPDATE [cylinders].[Cylinders]
  SET
   MechanicalKeywayCode=@MechanicalKeywayCode
  ,CylinderType=@CylinderType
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
  ,Idper=@Idper
  ,Kdate=@Kdate
  ,Kwh_point=@Kwh_point
  ,KCR=@KCR
  ,Updated = SYSDATETIME()
  WHERE  Idk = @Idk
END";

            // One batch.
            var i = connection.CreateQuery(STORED_PROCEDURE).Execute();

            #endregion
        }
    }
}
