/*
 * Replaces the stored procedure [systems].[CreateSystem] so that it also takes a @BrandingCode
 * argument and writes it into the BrandingCode column that update 1104 adds to
 * [systems].[Systems]. Execute sends one ALTER PROCEDURE statement, so the procedure and the new
 * column must already exist before this update runs.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Change the procedure [systems].[CreateSystem] to handle the new field BrandingCode
    /// </summary>
    [DBUpdateInformation(1105, "Change Stored Procedure [systems].[CreateSystem] to handle new field BrandingCode")]
    public class DBUpdate_1105 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor de la classe
        /// </summary>
        public DBUpdate_1105()
        {
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Méthode pour exécution de la mise à jour de la base de données
        /// </summary>
        /// <param name="connection">Connection à la base de données</param>
        public override void Execute(IDatabaseConnection connection)
        {
            // ALTER replaces the whole body, so the text must repeat every earlier parameter and
            // column along with the new one. The insert does no validation and returns the new
            // identity as a one-row result named Id, taken from SCOPE_IDENTITY. @BrandingCode has
            // no default, so every caller must now pass it. A value already held by another system
            // row fails on the unique constraint from update 1104.
            connection.CreateQuery("ALTER procedure [systems].[CreateSystem](@SystemTypeId int, @CustomerId int, @Name nvarchar(100), @Key nvarchar(50), "
                              + "@Iv nvarchar(50), @ActivationDate datetime2(7), @DeactivationDate datetime2(7), @CylinderDatabaseType int, "
                              + "@KeyDatabaseType int, @MechanicalKeyDatabaseType int, @SupportContractExpirationDate datetime2(7), @SupportedAccessControlLevel int,"
                              + "@SupportedPrimaryKeysLimit int, @SupportedSecondaryKeysLimit int, @syronoptic bit, @expirationDate datetime2(7), @DynamicExpirationDate int, "
                              + "@DynamicValidity int, @BrandingCode NVARCHAR(100)) "
                              + "As Begin Declare @SystemId int INSERT INTO [systems].[Systems] ([Name],[Key],[Iv],[ActivationDate],[DeactivationDate] ,[CylinderDatabaseType] "
                              + ",[KeyDatabaseType],[MechanicalKeyDatabaseType],[SupportContractExpirationDate],[CustomerId],[SupportedAccessControlLevel],[SupportedPrimaryKeysLimit] "
                              + ",[SupportedSecondaryKeysLimit],[SystemTypeId],[IsSyronoptic],[ExpirationDate],[DynamicExpirationDate],[DynamicValidity],[BrandingCode]) "
                              + "VALUES (@Name,@Key,@Iv,@ActivationDate,@DeactivationDate,@CylinderDatabaseType,@KeyDatabaseType,@MechanicalKeyDatabaseType,@SupportContractExpirationDate "
                              + ",@CustomerId,@SupportedAccessControlLevel,@SupportedPrimaryKeysLimit,@SupportedSecondaryKeysLimit,@SystemTypeId,@syronoptic,@expirationDate, "
                              + "@DynamicExpirationDate,@DynamicValidity, @BrandingCode) SELECT @SystemId = SCOPE_IDENTITY() SELECT @SystemId as [Id] End;")
                      .Execute();
        }

        #endregion

    }
}
