/*
 * Replaces [systems].[CreateSystemExtended] so that the validated create path also stores a
 * BrandingCode. The procedure checks the incoming dates in a fixed order and returns a negative
 * code for the first rule that fails. If every check passes, it moves up to three date values to
 * the end of their day, inserts the row and returns its identity. The ALTER needs both the
 * procedure and the BrandingCode column from update 1104 to exist already.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Change the procedure [systems].[CreateSystemExtended] to handle the new field BrandingCode
    /// </summary>
    [DBUpdateInformation(1106, "Change Stored Procedure [systems].[CreateSystemExtended] to handle new field BrandingCode")]
    public class DBUpdate_1106 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor de la classe
        /// </summary>
        public DBUpdate_1106()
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
            // Result codes, checked in this order with the first failure winning: -1 when
            // deactivation precedes activation; -2 and -3 when expiration or cylinder expiration
            // precede activation; -4 and -5 when @dynExpDate precedes activation and
            // @DynamicValidity is 0 or 1; -11 when @keyExpirationDate does and it is 2. The four
            // expiry checks ignore a value equal to the far-future sentinel literal. The
            // end-of-day shift skips a value equal to the other sentinel and adds 86399 seconds
            // plus 999900 microseconds, so midnight becomes 23:59:59.9999 of that day. Success
            // returns the identity as id.
            connection.CreateQuery("ALTER procedure [systems].[CreateSystemExtended](@SystemTypeId int, @CustomerId int, @Name nvarchar(100), @Key nvarchar(50), " 
                                + "@Iv nvarchar(50), @ActivationDate datetime2(7), @DeactivationDate datetime2(7), @CylinderDatabaseType int, @KeyDatabaseType int, "
                                + "@MechanicalKeyDatabaseType int, @SupportContractExpirationDate datetime2(7), @SupportContractExpirationNotification datetime2(7), "
                                + "@SupportedAccessControlLevel int, @SupportedPrimaryKeysLimit int, @SupportedSecondaryKeysLimit int, @syronoptic bit, @expirationDate datetime2(7), "
                                + "@expirationDateNotification datetime2(7), @cylinderExpirationDate datetime2(7), @dynExpDate datetime2(7), @keyExpirationDate datetime2(7), "
                                + "@DynamicValidity int, @BrandingCode NVARCHAR(100)) As Begin Declare @SystemId int If (@DeactivationDate < @ActivationDate) Begin SELECT -1 as id End "
                                + "Else Begin If (@expirationDate < @ActivationDate and @expirationDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -2 as id End Else Begin "
                                + "If (@cylinderExpirationDate < @ActivationDate and @cylinderExpirationDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -3 as id End "
                                + "Else Begin If (@DynamicValidity = 0 AND @dynExpDate < @ActivationDate and @dynExpDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -4 as id "
                                + "End Else Begin If (@DynamicValidity = 1 AND @dynExpDate < @ActivationDate and @dynExpDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -5 as id "
                                + "End Else Begin If (@DynamicValidity = 2 AND @keyExpirationDate < @ActivationDate and @keyExpirationDate <>'9999-01-01 00:00:00.0000000') "
                                + "Begin SELECT -11 as id End Else Begin If(@DeactivationDate <> '1970-01-01 01:00:00.000') Begin SET @DeactivationDate = DATEADD(microsecond, 999900, DATEADD(second, 86399, @DeactivationDate)) End "
                                + "If(@SupportContractExpirationNotification <> '1970-01-01 01:00:00.000') Begin SET @SupportContractExpirationNotification = "
                                + "DATEADD(microsecond, 999900, DATEADD(second, 86399, @SupportContractExpirationNotification)) End If(@expirationDateNotification <> '1970-01-01 01:00:00.000') Begin SET "
                                + "@expirationDateNotification = DATEADD(microsecond, 999900, DATEADD(second, 86399, @expirationDateNotification)) End INSERT INTO [systems].[Systems] "
                                + "([Name],[Key],[Iv],[ActivationDate],[DeactivationDate],[CylinderDatabaseType],[KeyDatabaseType],[MechanicalKeyDatabaseType]"
                                + ",[SupportContractExpirationDate],[SupportContractExpirationNotification],[CustomerId],[SupportedAccessControlLevel],[SupportedPrimaryKeysLimit] "
                                + ",[SupportedSecondaryKeysLimit],[SystemTypeId], [IsSyronoptic], [ExpirationDate], [ExpirationDateNotification], [CylinderExpirationDate], "
                                + "[DynamicExpirationDate], [KeyExpirationDate], [DynamicValidity], [BrandingCode]) VALUES (@Name,@Key,@Iv,@ActivationDate,@DeactivationDate,@CylinderDatabaseType,@KeyDatabaseType,@MechanicalKeyDatabaseType," 
                                + "@SupportContractExpirationDate,@SupportContractExpirationNotification,@CustomerId,@SupportedAccessControlLevel,@SupportedPrimaryKeysLimit," 
                                + "@SupportedSecondaryKeysLimit,@SystemTypeId,@syronoptic,@expirationDate, @expirationDateNotification, @cylinderExpirationDate, " 
                                + "@dynExpDate, @keyExpirationDate, @DynamicValidity, @BrandingCode) SELECT @SystemId = SCOPE_IDENTITY() SELECT @SystemId as id End End End End End End End;")
                      .Execute();
        }

        #endregion

    }
}
