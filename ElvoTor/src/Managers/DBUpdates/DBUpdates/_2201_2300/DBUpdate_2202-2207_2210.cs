/*
 * Migrations that create the BRISANIACylinderGroups table (2202) and its stored procedures for
 * creating, listing, renaming and deleting groups (2203–2207). In 2210 they also add two cylinder
 * firmware columns to the C-Key table. Each class runs its SQL directly on the given connection,
 * and the group procedures work only once the table from 2202 exists. 2210 resolves
 * IDatabaseManager through ServiceLocator and makes no change when update 2108 is already recorded
 * as applied on this connection.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2201_2300
{
    [DBUpdateInformation(2207, "Stored procedure Delete BRISANIA Cylinder Group")]
    public class DBUpdate_2207 : DBUpdateBase
    {

        public DBUpdate_2207() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Rows are matched by ID alone, so every row with that ID is deleted, whatever its
            // IDSystem.
            int updated = connection.CreateQuery(@"CREATE PROCEDURE DeleteBRISANIACylinderGroup(@ID int) AS DELETE FROM BRISANIACylinderGroups WHERE ID = @ID").Execute();
        }
    }

    [DBUpdateInformation(2206, "Stored procedure Delete BRISANIA Cylinder Groups By System")]
    public class DBUpdate_2206 : DBUpdateBase
    {

        public DBUpdate_2206() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Removes every group belonging to the given system in one statement.
            int updated = connection.CreateQuery(@"CREATE PROCEDURE DeleteBRISANIACylinderGroupsBySystem(@IDSystem int) AS DELETE FROM BRISANIACylinderGroups WHERE IDSystem = @IDSystem").Execute();
        }
    }

    [DBUpdateInformation(2205, "Stored procedure Update BRISANIA Cylinder Group")]
    public class DBUpdate_2205 : DBUpdateBase
    {

        public DBUpdate_2205() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Name is the only field this procedure changes, and like the delete it matches rows
            // by ID alone.
            int updated = connection.CreateQuery(@"CREATE PROCEDURE UpdateBRISANIACylinderGroup(@Name varchar(100), @ID int) AS UPDATE BRISANIACylinderGroups SET Name = @Name WHERE ID = @ID").Execute();
        }
    }

    [DBUpdateInformation(2204, "Stored procedure Get BRISANIA Cylinder Groups By System")]
    public class DBUpdate_2204 : DBUpdateBase
    {

        public DBUpdate_2204() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Results are sorted by Name ascending, and OriginID is not returned.
            int updated = connection.CreateQuery(@"CREATE PROCEDURE GetBRISANIACylinderGroupsBySystem(@IDSystem int) AS SELECT ID AS ID, IDSystem AS IDSystem, Name AS Name FROM dbo.BRISANIACylinderGroups WHERE IDSystem = @IDSystem ORDER BY Name ASC").Execute();
        }
    }

    [DBUpdateInformation(2203, "Stored procedure Create BRISANIA Cylinder Groups")]
    public class DBUpdate_2203 : DBUpdateBase
    {

        public DBUpdate_2203() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The first procedure leaves ID to the IDENTITY column. The second inserts a given ID,
            // which SQL Server accepts only while IDENTITY_INSERT is ON for the table in the
            // calling session. Both procedures leave OriginID NULL.
            int updated = connection.CreateQuery(@"CREATE PROCEDURE CreateBRISANIACylinderGroup(@IDSystem int, @Name varchar(100)) AS INSERT INTO dbo.BRISANIACylinderGroups (IDSystem, Name) VALUES (@IDSystem, @Name)").Execute();
            int updated2 = connection.CreateQuery(@"CREATE PROCEDURE CreateBRISANIACylinderGroupWithID(@IDSystem int, @Name varchar(100), @ID int) AS INSERT INTO dbo.BRISANIACylinderGroups (IDSystem, Name, ID) VALUES (@IDSystem, @Name, @ID)").Execute();
        }
    }

    [DBUpdateInformation(2202, "Create table BRISANIA Cylinder Groups")]
    public class DBUpdate_2202 : DBUpdateBase
    {

        public DBUpdate_2202() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {

            // ID is an IDENTITY column, but the primary key is the pair (IDSystem, ID). Both
            // foreign keys cascade: deleting a system or an origin deletes its groups, and
            // changing either one's ID updates the references. OriginID is nullable, and a NULL
            // value is not checked against Origins.
            int updated = connection.CreateQuery(@"CREATE TABLE [BRISANIACylinderGroups] (IDSystem int NOT NULL, ID int IDENTITY NOT NULL, Name nvarchar(100) NOT NULL, OriginID int, PRIMARY KEY (IDSystem, ID), FOREIGN KEY (IDSystem) REFERENCES [systems].[Systems] (ID) ON DELETE CASCADE ON UPDATE CASCADE, FOREIGN KEY (OriginID) REFERENCES Origins (ID) ON DELETE CASCADE ON UPDATE CASCADE)").Execute();

        }
    }

    [DBUpdateInformation(2210, "Add new FW columns to the CKey table")]
    public class DBUpdate_2210 : DBUpdateBase
    {
        public DBUpdate_2210() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // This is the number of another update. If that update is already applied, this one
            // returns before any ALTER or UPDATE runs.
            int DBUpdateCylinderID = 2108;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(DBUpdateCylinderID, connection))
            {
                return;
            }

            // Both columns are NOT NULL with DEFAULT 0, so every existing key holds 0 in both
            // before the copy below.
            int updated = connection.CreateQuery(@"ALTER TABLE [cKeys].[CKeys] ADD FWVersionCylA int DEFAULT 0 NOT NULL, FWVersionCylB int DEFAULT 0 NOT NULL").Execute();
            // Copies the cylinder FWVersion into both columns for each key whose IDSystem and ID
            // equal those of a cylinder; keys with no matching cylinder keep 0. For example, key
            // (5, 12) and cylinder (5, 12) with FWVersion 40 get 40 in FWVersionCylA and
            // FWVersionCylB.
            int updated2 = connection.CreateQuery(@"UPDATE [cKeys].[CKeys] SET FWVersionCylA = Cyl.FWVersion, FWVersionCylB = Cyl.FWVersion FROM [cKeys].[CKeys] AS CKey INNER JOIN [cylinders].[Cylinders] AS Cyl ON CKey.IDSystem = Cyl.IDSystem AND CKey.ID = Cyl.ID").Execute();
            // The two new parameters follow @FWVersion, so positional callers of CreateCKey must
            // pass the two cylinder versions right after the key firmware version.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE [cKeys].[CreateCKey](@IDSystem int, @ID int, @FWVersion int, @FWVersionCylA int, @FWVersionCylB int, @SignRandA int, @SignRandB int, @AccountNumber nvarchar(25), @TDESI int, @TDESOutA int, @TDESOutB int, @Counter int, @AuditTrailDepth int, @ExchangeMode int, @ExchangeDateTimeout int, @RevalidationTime int, @Deadbolt int, @BatteryType int, @AutoRenewal int, @SuperLock int, @SuppressDecommission int, @PurgeAuditTrail tinyint, @PurgeExchangeEvents tinyint, @DisableFullMasterUnlock tinyint, @EnforcePIN tinyint, @OneGestureOperation tinyint, @HoldDoorOpenEnabled tinyint, @MechanicalPin int) AS INSERT INTO [cKeys].[CKeys](IDSystem, Id, FWVersion, FWVersionCylA, FWVersionCylB, SignRandA, SignRandB, AccountNumber, TDESI, TDESOutA, TDESOutB, Counter, AuditTrailDepth, ExchangeMode, ExchangeDateTimeout, RevalidationTime, Deadbolt, BatteryType, AutoRenewal, SuperLock, SuppressDecommission, PurgeAuditTrail, PurgeExchangeEvents, DisableFullMasterUnlock, EnforcePIN, OneGestureOperation, HoldDoorOpenEnabled, MechanicalPin) VALUES(@IDSystem, @Id, @FWVersion, @FWVersionCylA, @FWVersionCylB, @SignRandA, @SignRandB, @AccountNumber, @TDESI, @TDESOutA, @TDESOutB, @Counter, @AuditTrailDepth, @ExchangeMode, @ExchangeDateTimeout, @RevalidationTime, @Deadbolt, @BatteryType, @AutoRenewal, @SuperLock, @SuppressDecommission, @PurgeAuditTrail, @PurgeExchangeEvents, @DisableFullMasterUnlock, @EnforcePIN, @OneGestureOperation, @HoldDoorOpenEnabled, @MechanicalPin)").Execute();

        }
    }
}
