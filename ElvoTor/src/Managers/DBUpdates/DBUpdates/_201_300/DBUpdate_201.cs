/*
 * Redefines userConfiguration.UpdateUserConfiguration to write four settings on the
 * UserConfiguration row identified by both id and key.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

// Create storedProcedure [userConfiguration].[UpdateUserConfiguration]

namespace ElvoTor.Managers.DBUpdates.DBUpdates._201_300
{
    [DBUpdateInformation(201,
        "Create storedProcedure [userConfiguration].[UpdateUserConfiguration]")]
    public class DBUpdate_201 : DBUpdateBase
    {
        public DBUpdate_201()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // @healthApp is stored in the GPOApp column. The row must match both @id and @key; for
            // example, id 4 with the wrong key changes nothing and raises no error. None of the
            // six parameters has a default, so each call passes them all.
            var rowsAffected = connection.CreateQuery(
            @"
                ALTER PROCEDURE [userConfiguration].[UpdateUserConfiguration] 
                	@id INT,	
                	@key INT,
                	@healthApp BIT,
                	@userSiamConnectConfig BIT,
                	@SiamConnectRegistrationId INT,
                	@SiamConnectUserPerson VARCHAR(64)
                AS

                UPDATE userConfiguration.UserConfiguration
                SET GPOApp = @healthApp, userSiamConnectConfig = @userSiamConnectConfig, SiamConnectRegistrationId = @SiamConnectRegistrationId, SiamConnectUserPerson = @SiamConnectUserPerson
                WHERE id = @id AND [key] = @key
            " ).Execute();
        }
    }
}
