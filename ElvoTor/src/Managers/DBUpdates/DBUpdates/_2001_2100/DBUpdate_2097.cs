using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Change Stored Procedure [remotePDs].[CreateRemotePD] and [remotePDs].[UpdateRemotePD] to handle UseStaticIP, IPAddress, SubnetMask, Gateway and DNS
    /// </summary>
    [DBUpdateInformation(2097, "Change Stored Procedure [remotePDs].[CreateRemotePD] and [remotePDs].[UpdateRemotePD] to handle UseStaticIP, IPAddress, SubnetMask, Gateway and DNS")]
    public class DBUpdate_2097 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2097()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        // Change SP [remotePDs].[CreateRemotePD]
        int executionResult = connection.CreateQuery(@"ALTER PROCEDURE [remotePDs].[CreateRemotePD]
                                                        ( @RemotePDType tinyint,
 	                                                        @AccessPointID int,
 	                                                        @RemotePDID nvarchar(32),
 	                                                        @Name nvarchar(80),
 	                                                        @Description nvarchar(256),
                                                          @WallPDCertificateExpirationDate datetime,
                                                          @UseStaticIP bit, 
                                                          @IPAddress nvarchar(32), 
                                                          @SubnetMask int, 
                                                          @Gateway nvarchar(32), 
                                                          @DNS nvarchar(32)
                                                        )
                                                        AS
                                                        BEGIN
 	                                                        SET NOCOUNT ON;

 	                                                        declare @NewItemID int;
 	                                                        EXECUTE [remotePDs].[CreateRemotePDReturnID] @RemotePDType, @AccessPointID, @RemotePDID, @Name, @Description, @NewItemID OUTPUT;
 	                                                        EXECUTE [sysdb].[DBUpdateChangelogOfItemCreated] 11, @NewItemID;

 	                                                        IF @RemotePDType = 1 
 	                                                        BEGIN
  		                                                        UPDATE [remotePDs].[RemotePDsTable] SET [WallPDCertificateExpirationDate]= @WallPDCertificateExpirationDate, 
                                              	                                                    [UseStaticIP] = @UseStaticIP,
                                              	                                                    [IPAddress] = @IPAddress,
                                              	                                                    [SubnetMask] = @SubnetMask,
                                              	                                                    [Gateway] = @Gateway,
                                              	                                                    [DNS] = @DNS
											                                          WHERE [RemotePDUniqueID] = @NewItemID;
	                                                        END

                                                        
                                                        END").Execute();

        // Change SP [remotePDs].[UpdateRemotePD]
        executionResult = connection.CreateQuery(@"ALTER PROCEDURE [remotePDs].[UpdateRemotePD]
                                                   ( @ID int,
 	                                                   @RemotePDType tinyint,
 	                                                   @AccessPointID int,
 	                                                   @RemotePDID nvarchar(32), 	
 	                                                   @Name nvarchar(80),
 	                                                   @Description nvarchar(256),
                                                     @WallPDCertificateExpirationDate datetime,
                                                     @UseStaticIP bit, 
                                                     @IPAddress nvarchar(32), 
                                                     @SubnetMask int, 
                                                     @Gateway nvarchar(32), 
                                                     @DNS nvarchar(32)
                                                   )
                                                   AS
                                                   BEGIN
 	                                                   SET NOCOUNT ON;

 	                                                   EXECUTE [remotePDs].[UpdateRemotePDReturnID] @ID, @RemotePDType, @AccessPointID, @RemotePDID, @Name, @Description;

 	                                                   declare @ItemID int;
 	                                                   EXECUTE [remotePDs].[GetRemotePDDBUpdateItemID] @ID, @ItemID OUTPUT;
 	                                                   EXECUTE [sysdb].[DBUpdateChangelogOfItemModified] 11, @ItemID;
                                          
                                                     IF @RemotePDType = 1 
 	                                                   BEGIN
  		                                                   UPDATE [remotePDs].[RemotePDsTable] SET [WallPDCertificateExpirationDate]= @WallPDCertificateExpirationDate,
                                              	                                              [UseStaticIP] = @UseStaticIP,
                                              	                                              [IPAddress] = @IPAddress,
                                              	                                              [SubnetMask] = @SubnetMask,
                                              	                                              [Gateway] = @Gateway,
                                              	                                              [DNS] = @DNS
											                                       WHERE [RemotePDUniqueID] = @ItemID;
  	                                                   END

                                                   END
                                                   ").Execute();
      }
    }
}
