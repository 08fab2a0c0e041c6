/*
 * Replaces [systems].[CreateSystemExtended] again so that creating a system also stores the
 * EnableApproverCkey flag that update 1134 adds to [systems].[Systems]. The procedure keeps the
 * BrandingCode handling of update 1106: it validates dates in a fixed order and returns a negative
 * code for the first failing rule. Otherwise it pushes the deactivation date and the two
 * notification dates to the end of their day, inserts the row and returns its identity. The body
 * is sent as one ALTER statement, so the procedure and both new columns must already exist.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Change the procedure [systems].[CreateSystemExtended] to handle the new field EnableApproverCkey
    /// </summary>
    [DBUpdateInformation(1135, "Update stored procedure create system extended to add enable approver ckey")]
    public class DBUpdate_1135 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor de la classe
        /// </summary>
        public DBUpdate_1135()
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
            // With @EnableApproverCkey the procedure takes 24 parameters, none with a default, so
            // every caller must now pass the flag as well as @BrandingCode. The first failing
            // check decides the result: -1 for deactivation before activation, -2 for expiration,
            // -3 for cylinder expiration, -4 or -5 for dynamic expiry when @DynamicValidity is 0
            // or 1, and -11 for key expiration when it is 2. The far-future sentinel is exempt
            // from all four expiry checks. The shift adds 86399 s plus 999900 µs, turning a
            // midnight value into 23:59:59.9999. Success returns the new identity as id.
            connection.CreateQuery("ALTER procedure [systems].[CreateSystemExtended](@SystemTypeId int, @CustomerId int, @Name nvarchar(100), @Key nvarchar(50), " +
                                    "@Iv nvarchar(50), @ActivationDate datetime2(7), @DeactivationDate datetime2(7), @CylinderDatabaseType int, @KeyDatabaseType int, " +
                                    "@MechanicalKeyDatabaseType int, @SupportContractExpirationDate datetime2(7), @SupportContractExpirationNotification datetime2(7), " +
                                    "@SupportedAccessControlLevel int, @SupportedPrimaryKeysLimit int, @SupportedSecondaryKeysLimit int, @syronoptic bit, @expirationDate datetime2(7), " +
                                    "@expirationDateNotification datetime2(7), @cylinderExpirationDate datetime2(7), @dynExpDate datetime2(7), @keyExpirationDate datetime2(7), " +
                                    "@DynamicValidity int, @BrandingCode NVARCHAR(100), @EnableApproverCkey BIT) As Begin Declare @SystemId int If (@DeactivationDate < @ActivationDate) " +
                                    "Begin SELECT -1 as id End Else Begin If (@expirationDate < @ActivationDate and @expirationDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -2 as id End Else Begin " +
                                    "If (@cylinderExpirationDate < @ActivationDate and @cylinderExpirationDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -3 as id End " +
                                    "Else Begin If (@DynamicValidity = 0 AND @dynExpDate < @ActivationDate and @dynExpDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -4 as id " +
                                    "End Else Begin If (@DynamicValidity = 1 AND @dynExpDate < @ActivationDate and @dynExpDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -5 as id " +
                                    "End Else Begin If (@DynamicValidity = 2 AND @keyExpirationDate < @ActivationDate and @keyExpirationDate <>'9999-01-01 00:00:00.0000000') " +
                                    "Begin SELECT -11 as id End Else Begin If(@DeactivationDate <> '1970-01-01 01:00:00.000') Begin SET @DeactivationDate = DATEADD(microsecond, 999900, DATEADD(second, 86399, @DeactivationDate)) " +
                                    "End If(@SupportContractExpirationNotification <> '1970-01-01 01:00:00.000') Begin SET @SupportContractExpirationNotification = " +
                                    "DATEADD(microsecond, 999900, DATEADD(second, 86399, @SupportContractExpirationNotification)) End If(@expirationDateNotification <> '1970-01-01 01:00:00.000') Begin SET " +
                                    "@expirationDateNotification = DATEADD(microsecond, 999900, DATEADD(second, 86399, @expirationDateNotification)) End INSERT INTO [systems].[Systems] " +
                                    "([Name],[Key],[Iv],[ActivationDate],[DeactivationDate],[CylinderDatabaseType],[KeyDatabaseType],[MechanicalKeyDatabaseType]" +
                                    ",[SupportContractExpirationDate],[SupportContractExpirationNotification],[CustomerId],[SupportedAccessControlLevel],[SupportedPrimaryKeysLimit] " +
                                    ",[SupportedSecondaryKeysLimit],[SystemTypeId], [IsSyronoptic], [ExpirationDate], [ExpirationDateNotification], [CylinderExpirationDate], " +
                                    "[DynamicExpirationDate], [KeyExpirationDate], [DynamicValidity], [BrandingCode], [EnableApproverCkey]) VALUES (@Name,@Key,@Iv,@ActivationDate,@DeactivationDate,@CylinderDatabaseType,@KeyDatabaseType,@MechanicalKeyDatabaseType," +
                                    "@SupportContractExpirationDate,@SupportContractExpirationNotification,@CustomerId,@SupportedAccessControlLevel,@SupportedPrimaryKeysLimit," +
                                    "@SupportedSecondaryKeysLimit,@SystemTypeId,@syronoptic,@expirationDate, @expirationDateNotification, @cylinderExpirationDate, " +
                                    "@dynExpDate, @keyExpirationDate, @DynamicValidity, @BrandingCode, @EnableApproverCkey) SELECT @SystemId = SCOPE_IDENTITY() SELECT @SystemId as id End End End End End End End;")
                      .Execute();
        }

        #endregion

    }
}
