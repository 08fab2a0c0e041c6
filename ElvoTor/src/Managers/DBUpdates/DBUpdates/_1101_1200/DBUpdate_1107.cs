/*
 * Replaces [systems].[UpdateSystem] so that editing a system also writes its BrandingCode. The
 * procedure works in three stages on one row of [systems].[Systems]. First it checks whether the
 * stored activation, deactivation, access level or key limit values differ from the new ones, and
 * bumps a counter if so. Next it runs an ordered chain of date checks that each return a negative
 * code. Only when all of them pass does it move three dates to the end of their day and overwrite
 * every column. ALTER replaces the whole body, so the text carries every earlier parameter too.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Change the procedure [systems].[UpdateSystem] to handle the new field BrandingCode
    /// </summary>
    [DBUpdateInformation(1107, "Change Stored Procedure [systems].[UpdateSystem] to handle new field BrandingCode")]
    public class DBUpdate_1107 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor de la classe
        /// </summary>
        public DBUpdate_1107()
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
            // The leading SELECT * returns the row for @SystemId if its activation date,
            // deactivation date, access control level or either key limit differs from the passed
            // values. That row also reaches the caller as an extra result set before the final
            // one. A non-zero @@ROWCOUNT from that SELECT triggers the counter increment. Codes
            // -1, -2, -3, -4, -5 and -11 stop before the UPDATE. The end-of-day step adds a
            // 23:59:59.9999 time converted with style 114, unlike the DATEADD form in the create
            // procedures. Success returns @SystemId as id. @BrandingCode has no default, so
            // callers must pass it.
            connection.CreateQuery("ALTER procedure [systems].[UpdateSystem](@SystemId int, @CustomerId int, @SystemTypeId int, @Name nvarchar(100), @Key nvarchar(50), "
                                 + "@Iv nvarchar(50), @ActivationDate datetime2(7), @DeactivationDate datetime2(7), @CylinderDatabaseType int, @KeyDatabaseType int, "
                                 + "@MechanicalKeyDatabaseType int, @SupportContractExpirationDate datetime2(7), @SupportedAccessControlLevel int, @SupportedPrimaryKeysLimit int, "
                                 + "@SupportedSecondaryKeysLimit int, @HumanResourcesSystemId int, @HumanResourcesImport int, @HumanResourcesKeyAutoPersonalization int, "
                                 + "@HumanResourcesTimerImport int, @HumanResourcesHomeTimeZone Bit, @syronoptic bit, @DynamicExpirationDate int, @LastComPort NVARCHAR(100), "
                                 + "@DynamicValidity int, @EnableApproverCkey bit, @BrandingCode NVARCHAR(100)) As Begin SELECT * FROM systems.Systems WHERE ((SystemId = @SystemId) and "
                                 + "((ActivationDate <> @ActivationDate) or (((@DeactivationDate <> '1970-01-01 01:00:00.000') and (((DeactivationDate <> @DeactivationDate) or (0 = IsNull(DeactivationDate,0)))" 
                                 + "And (null <> IsNull(DeactivationDate,0)))) or ((SupportedAccessControlLevel <> @SupportedAccessControlLevel And (null <> IsNull(SupportedAccessControlLevel,0))) or "
                                 + "((SupportedPrimaryKeysLimit <> @SupportedPrimaryKeysLimit And (null <> IsNull(SupportedPrimaryKeysLimit,0)))" 
                                 + "or (SupportedSecondaryKeysLimit <> @SupportedSecondaryKeysLimit And (null <> IsNull(SupportedSecondaryKeysLimit,0))))))))" 
                                 + "IF (@@ROWCOUNT <> 0) Begin Update [systems].[Systems] Set [licensesDb].[licenses].[SystemUpdatedAfterLicenseGeneration] "
                                 + "= [licensesDb].[licenses].[SystemUpdatedAfterLicenseGeneration] + 1 WHERE [SystemId] = @SystemId END If (@DeactivationDate < @ActivationDate) "
                                 + "Begin SELECT -1 as id End Else Begin If (@expirationDate < @ActivationDate and @expirationDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -2 as id End "
                                 + "Else Begin If (@cylinderExpirationDate < @ActivationDate and @cylinderExpirationDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -3 as id End "
                                 + "Else Begin If (@DynamicValidity = 0 AND @dynExpDate < @ActivationDate and @dynExpDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -4 as id "
                                 + "End Else Begin If (@DynamicValidity = 1 AND @dynExpDate < @ActivationDate and @dynExpDate <>'9999-01-01 00:00:00.0000000') Begin SELECT -5 as id "
                                 + "End Else Begin If (@DynamicValidity = 2 AND @keyExpirationDate < @ActivationDate and @keyExpirationDate <>'9999-01-01 00:00:00.0000000') Begin SELECT "
                                 + "-11 as id End Else Begin If(@DeactivationDate <> '1970-01-01 01:00:00.000') Begin SET @DeactivationDate = @DeactivationDate + Convert(datetime, "
                                 + "'23:59:59.9999', 114) End If(@SupportContractExpirationNotification <> '1970-01-01 01:00:00.000') Begin SET @SupportContractExpirationNotification = "
                                 + "@SupportContractExpirationNotification + Convert(datetime, '23:59:59.9999', 114) End If(@expirationDateNotification <> '1970-01-01 01:00:00.000') Begin SET "
                                 + "@expirationDateNotification = @expirationDateNotification + Convert(datetime, '23:59:59.9999', 114) End UPDATE [systems].[Systems] SET [Name] = @Name, "
                                 + "[Key] = @Key, [Iv] = @Iv, [ActivationDate] = @ActivationDate, [DeactivationDate] = @DeactivationDate, [CylinderDatabaseType] = @CylinderDatabaseType, "
                                 + "[KeyDatabaseType] = @KeyDatabaseType, [MechanicalKeyDatabaseType] = @MechanicalKeyDatabaseType, [SupportContractExpirationDate] = @SupportContractExpirationDate, "
                                 + "[SupportContractExpirationNotification] = @SupportContractExpirationNotification, [CustomerId] = @CustomerId, [SupportedAccessControlLevel] = @SupportedAccessControlLevel, "
                                 + "[SupportedPrimaryKeysLimit] = @SupportedPrimaryKeysLimit, [SupportedSecondaryKeysLimit] = @SupportedSecondaryKeysLimit, [SystemTypeId] = @SystemTypeId, "
                                 + "[IsSyronoptic] = @syronoptic, [ExpirationDate] = @expirationDate, [ExpirationDateNotification] = @expirationDateNotification, [CylinderExpirationDate] = @cylinderExpirationDate, "
                                 + "[DynamicExpirationDate] = @dynExpDate, [KeyExpirationDate] = @keyExpirationDate, [DynamicValidity] = @DynamicValidity, [HumanResourcesSystemId] = @HumanResourcesSystemId, "
                                 + "[HumanResourcesImport] = @HumanResourcesImport, [HumanResourcesKeyAutoPersonalization] = @HumanResourcesKeyAutoPersonalization, [HumanResourcesTimerImport] = @HumanResourcesTimerImport, "
                                 + "[HumanResourcesHomeTimeZone] = @HumanResourcesHomeTimeZone, [LastComPort] = @LastComPort, [EnableApproverCkey] = @EnableApproverCkey, [BrandingCode] = @BrandingCode WHERE [SystemId] = @SystemId SELECT @SystemId as id "
                                 + "End End End End End End;")
                      .Execute();
        }

        #endregion

    }
}
