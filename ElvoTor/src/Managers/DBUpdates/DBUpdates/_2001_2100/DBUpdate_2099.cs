using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{

    /// <summary>
    /// Change Stored Procedure [configuration].[CreateConfiguration] and [configuration].[UpdateConfiguration] to support DefaultLockchartEditMode
    /// </summary>
    [DBUpdateInformation(2099, "Change Stored Procedure [configuration].[CreateConfiguration] and [configuration].[UpdateConfiguration] to support DefaultLockchartEditMode")]
    public class DBUpdate_2099 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2099()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        // Change SP [configuration].[CreateConfiguration]
        int executionResult = connection.CreateQuery(@"ALTER PROCEDURE [configuration].[CreateConfiguration]
                                                       (
  	                                                      @ConfigurationKey int,
                                                          @RevalidationPeriod int,
                                                          @CLMAddressWhiteList nvarchar(512),
                                                          @VirtualNetworkComputingPixelLook int,
                                                          @SortOrder int,
                                                          --ffDBUpdate2086
                                                          @CKeyIdleTime int,
                                                          @OfflineRevalidationPeriod int,
                                                          @RegisterWithCLM bit,
                                                          @RegisterWithSMS bit,
                                                          --fiDBUpdate2086
                                                          --ffDBUpdate2089
                                                          @RemotePDsCertificateIntegrityValue varchar(8000),
                                                          @RemotePDsCertificateExpirationDate datetime,
                                                          --fiDBUpdate2089
                                                          --ffDBUpdate2099
                                                          @DefaultLockchartEditMode int
                                                          --fiDBUpdate2099
                                                       )
                                                       AS
                                                          BEGIN
                                                              SET NOCOUNT ON;
                                                              INSERT INTO [configuration].[ConfigurationTable]
                                                                        (
                                                                          [ConfigurationKey],
                                                                          [RevalidationPeriod],
                                                                          [CLMAddressWhiteList],
                                                                          [VirtualNetworkComputingPixelLook],
                                                                          [SortOrder],
                                                                          --ffDBUpdate2086
                                                                          [CKeyIdleTime],
                                                                          [OfflineRevalidationPeriod],
                                                                          [RegisterWithCLM],
                                                                          [RegisterWithSMS],
                                                                          --fiDBUpdate2086
                                                                          --ffDBUpdate2089
                                                                          [RemotePDsCertificateIntegrityValue],
                                                                          [RemotePDsCertificateExpirationDate],
                                                                          --fiDBUpdate2089
                                                                          --ffDBUpdate2099
                                                                          [DefaultLockchartEditMode]--,
                                                                          --fiDBUpdate2099
                                                                        )
                                                              VALUES    (
                                                                          @ConfigurationKey,
                                                                          @RevalidationPeriod,
                                                                          @CLMAddressWhiteList,
                                                                          @VirtualNetworkComputingPixelLook,
                                                                          @SortOrder,
                                                                          --ffDBUpdate2086
                                                                          @CKeyIdleTime,
                                                                          @OfflineRevalidationPeriod,
                                                                          @RegisterWithCLM,
                                                                          @RegisterWithSMS,
                                                                          --fiDBUpdate2086
                                                                          --ffDBUpdate2089
                                                                          @RemotePDsCertificateIntegrityValue,
                                                                          @RemotePDsCertificateExpirationDate,
                                                                          --fiDBUpdate2089
                                                                          --ffDBUpdate2099
                                                                          @DefaultLockchartEditMode--,
                                                                          --fiDBUpdate2099
                                                                        );
  															  
                                                              -- Add update entry to the ChangeLog table
                                                              DECLARE @ItemID int;
                                                              SET  @ItemID = SCOPE_IDENTITY();
                                                              EXECUTE [sysdb].[DBUpdateChangelogOfItemCreated] 5, @ItemID;
                                                          END").Execute();

        // Change SP [configuration].[UpdateConfiguration]
        executionResult = connection.CreateQuery(@"ALTER PROCEDURE [configuration].[UpdateConfiguration]
                                                   (
  	                                                  @CKeyIdleTime int,
  	                                                  @OfflineRevalidationPeriod int,
                                                      @RegisterWithCLM bit,
                                                      @RegisterWithSMS bit,
                                                      @RevalidationPeriod int,
                                                      @CLMAddressWhiteList nvarchar(512),
                                                      @SortOrder int,
                                                      @RemotePDsCertificateIntegrityValue varchar(8000),
                                                      @RemotePDsCertificateExpirationDate datetime,
                                                      @DefaultLockchartEditMode int
                                                   )
                                                   AS
                                                   BEGIN
                                                     SET NOCOUNT ON;

                                                 	 UPDATE [configuration].[ConfigurationTable] 
                                                   SET [CKeyIdleTime] = @CKeyIdleTime,
 	                                                    [OfflineRevalidationPeriod] = @OfflineRevalidationPeriod,
                                                      [RevalidationPeriod] = @RevalidationPeriod,
                                                      [CLMAddressWhiteList] = @CLMAddressWhiteList,
                                                      [RegisterWithCLM] = @RegisterWithCLM,
                                                      [RegisterWithSMS] = @RegisterWithSMS,
                                                      [RemotePDsCertificateIntegrityValue] = @RemotePDsCertificateIntegrityValue,
                                                      [RemotePDsCertificateExpirationDate] = @RemotePDsCertificateExpirationDate,
                                                      [SortOrder] = @SortOrder,
                                                      [DefaultLockchartEditMode] = @DefaultLockchartEditMode
                                                 	 WHERE [ConfigurationTable].[ConfigurationKey] = 0;
  
                                                  -- Add update entry to the ChangeLog table
                                                  DECLARE @ItemID int;
                                                  SET  @ItemID = (SELECT [ConfigurationID] FROM [configuration].[ConfigurationTable] WHERE [ConfigurationTable].[ConfigurationKey] = 0);
                                                  EXECUTE [sysdb].[DBUpdateChangelogOfItemModified] 5, @ItemID;
                                                 END").Execute();
      }
    }
}
