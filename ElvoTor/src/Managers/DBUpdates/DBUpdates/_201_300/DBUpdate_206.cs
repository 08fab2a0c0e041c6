using System;
using System.Linq;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._201_300
{
    #region 206

    [DBUpdateInformation(206, "Change Stored Procedure [configuration].[UpdateConfiguration] to handle CompanyData")]
    public class DBUpdate_206 : DBUpdateBase
    {
        public DBUpdate_206() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Only the configuration row with ID 1 is updated. If that row is missing, the call
            // changes nothing.
            connection.CreateQuery(@"ALTER PROCEDURE [configuration].[UpdateConfiguration] 
-- Add the parameters for the stored procedure here
@ConnectionString NVARCHAR(1000),
@CredentialsToCliqOnline NVARCHAR(400),
@UrlCliqOnline NVARCHAR(MAX),
@DownloadUrlCliqOnline NVARCHAR(MAX),
@UsernameCliqOnline NVARCHAR(200),
@PasswordCliqOnline NVARCHAR(200),
@AutomaticCreditOnline BIT,
@ConnectionTimeout BIT,
@PortConfig INT AS BEGIN
SET NOCOUNT ON;
UPDATE [configuration].[Configuration] SET [ConnectionString]=@ConnectionString, [CredentialsToCliqOnline]=@CredentialsToCliqOnline, [UrlCliqOnline]=@UrlCliqOnline, [DownloadUrlCliqOnline] = @DownloadUrlCliqOnline, [UsernameCliqOnline]=@UsernameCliqOnline, [PasswordCliqOnline]=@PasswordCliqOnline, [AutomaticCreditOnline]=@AutomaticCreditOnline, [ConnectionTimeout]=@ConnectionTimeout, [PortConfig]=@PortConfig
WHERE [ID] = 1 END").Execute();
        }
    }

    #endregion 206
}
