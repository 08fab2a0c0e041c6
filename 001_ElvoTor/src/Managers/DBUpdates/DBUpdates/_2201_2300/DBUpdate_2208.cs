using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2201_2300
{
    [DBUpdateInformation(2208, "Add IDCLIQCylinderGroup to Cylinders")]
    public class DBUpdate_2208 : DBUpdateBase
    {
        public DBUpdate_2208() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {

            // NOT NULL needs the DEFAULT so existing cylinder rows can be given a value.
            int updated = connection.CreateQuery(@"ALTER TABLE [Cylinders] ADD BRISANIAGroupID int NOT NULL DEFAULT 0").Execute();
            // Explicitly puts every existing cylinder in group 0.
            int updated2 = connection.CreateQuery(@"UPDATE Cylinders SET BRISANIAGroupID = 0").Execute();
            // This replaces the whole CreateCylinder definition. Any later change to this
            // procedure has to repeat the full column and parameter list.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE CreateCylinder(@IDSystem int, @ID int, @Latchbolted tinyint, @FWVersion int, @BRISANIACylinderGroupID int, @SFWVersion int, @CylQuantityA int, @CylQuantityB int, @LockTypeA tinyint, @LockTypeB tinyint, @UIDA int, @UIDB int, @SignRandA int, @SignRandB int, @ProgrammedModeA tinyint, @ProgrammedModeB tinyint, @COptionsA binary(8), @COptionsB binary(8), @TDESI int, @TDESOutA int, @TDESOutB int, @aLSBA int, @aLSBB int, @aMSBA int, @aMSBB int, @bLSBA int, @bLSBB int, @bMSBA int, @bMSBB int, @StroboCounter int, @StroboReference int, @NDID int, @IOMapping int, @LowSecurity bit, @PusherPinReverse bit, @FullMechanical bit, @DisableRCR bit, @Adaptive bit, @SiblingsKeyComp bit, @AccessControl bit, @KeyPassage bit, @GroupKeyControl bit, @TubularDesign bit, @AutoIncrement bit, @Type int, @Version int, @Reinforcement bit, @VarianteA int, @VarianteB int, @LOGSTag binary(4), @COptionCheckEnabled bit, @COptionUsed int) AS INSERT INTO dbo.Cylinders(IDSystem, ID, Latchbolted, FWVersion, SFWVersion, CylQuantityA, CylQuantityB, LockTypeA, LockTypeB, UIDA, UIDB, SignRandA, SignRandB, ProgrammedModeA, ProgrammedModeB, COptionsA, COptionsB, TDESI, TDESOutA, TDESOutB, aLSBA, aLSBB, aMSBA, aMSBB, bLSBA, bLSBB, bMSBA, bMSBB, StroboCounter, StroboReference, NDID, IOMapping, LowSecurity, PusherPinReverse, FullMechanical, DisableRCR, Adaptive, SiblingsKeyComp, AccessControl, KeyPassage, GroupKeyControl, TubularDesign, Type, Version, AutoIncrement, Reinforcement, VarianteA, VarianteB, LOGSTag, COptionCheckEnabled, COptionUsed, BRISANIAGroupID) VALUES(@IDSystem, @ID, @Latchbolted, @FWVersion, @SFWVersion, @CylQuantityA, @CylQuantityB, @LockTypeA, @LockTypeB, @UIDA, @UIDB, @SignRandA, @SignRandB, @ProgrammedModeA, @ProgrammedModeB, @COptionsA, @COptionsB, @TDESI, @TDESOutA, @TDESOutB, @aLSBA, @aLSBB, @aMSBA, @aMSBB, @bLSBA, @bLSBB, @bMSBA, @bMSBB, @StroboCounter, @StroboReference, @NDID, @IOMapping, @LowSecurity, @PusherPinReverse, @FullMechanical, @DisableRCR, @Adaptive, @SiblingsKeyComp, @AccessControl, @KeyPassage, @GroupKeyControl, @TubularDesign, @Type, @Version, @AutoIncrement, @Reinforcement, @VarianteA, @VarianteB, @LOGSTag, @COptionCheckEnabled, @COptionUsed, @BRISANIAGroupID)").Execute();

        }

    }

    [DBUpdateInformation(2209, "Add check to show PD configuration on program start")]
    public class DBUpdate_2209 : DBUpdateBase
    {
        public DBUpdate_2209() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {

            // The start-up flag is added with 0 in the configuration row.
            int updated = connection.CreateQuery(@"ALTER TABLE [configuration].[Configuration] ADD [ForceToShowPDOptionOnStart] BIT NOT NULL DEFAULT(0)").Execute();
        }
    }

    [DBUpdateInformation(2207, "Stored procedure Delete BRISANIA Cylinder Group")]
    public class DBUpdate_2207 : DBUpdateBase
    {

        public DBUpdate_2207() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Deletes a single group by ID, whatever system it belongs to.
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
            // Removes every group of one system, for example when that system's data is cleared.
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
            // Only the name changes. The ID and owning system stay the same.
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
            // Groups are returned sorted by name, so lists show in alphabetical order.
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
            int updated = connection.CreateQuery(@"CREATE PROCEDURE CreateBRISANIACylinderGroup(@IDSystem int, @Name varchar(100)) AS INSERT INTO dbo.BRISANIACylinderGroups (IDSystem, Name) VALUES (@IDSystem, @Name)").Execute();
            // Used to insert a row with a given ID value into the identity column.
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

            // The key is (IDSystem, ID). Deleting or renumbering a system or origin cascades to
            // its groups.
            int updated = connection.CreateQuery(@"CREATE TABLE [BRISANIACylinderGroups] (IDSystem int NOT NULL, ID int IDENTITY NOT NULL, Name nvarchar(100) NOT NULL, OriginID int, PRIMARY KEY (IDSystem, ID), FOREIGN KEY (IDSystem) REFERENCES [systems].[Systems] (ID) ON DELETE CASCADE ON UPDATE CASCADE, FOREIGN KEY (OriginID) REFERENCES Origins (ID) ON DELETE CASCADE ON UPDATE CASCADE)").Execute();

        }
    }

    [DBUpdateInformation(2211, "Add new CylQuantity and LockType to the Cylinders table")]
    public class DBUpdate_2211 : DBUpdateBase
    {
        public DBUpdate_2211() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {

            int updated = connection.CreateQuery(@"ALTER TABLE Cylinders ADD CylQuantityA int DEFAULT 0 NOT NULL, CylQuantityB int DEFAULT 0 NOT NULL, LockTypeA tinyint DEFAULT 0 NOT NULL, LockTypeB tinyint DEFAULT 0 NOT NULL").Execute();
            // Both sides start from the old single PinQuantity. For example, PinQuantity 6 sets
            // CylQuantityA and CylQuantityB to 6.
            int updated2 = connection.CreateQuery(@"UPDATE Cylinders SET CylQuantityA = PinQuantity, CylQuantityB = PinQuantity").Execute();
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE CreateCylinder(@IDSystem int, @ID int, @Latchbolted tinyint, @FWVersion int, @SFWVersion int, @CylQuantityA int, @CylQuantityB int, @LockTypeA tinyint, @LockTypeB tinyint, @UIDA int, @UIDB int, @SignRandA int, @SignRandB int, @ProgrammedModeA tinyint, @ProgrammedModeB tinyint, @COptionsA binary(8), @COptionsB binary(8), @TDESI int, @TDESOutA int, @TDESOutB int, @aLSBA int, @aLSBB int, @aMSBA int, @aMSBB int, @bLSBA int, @bLSBB int, @bMSBA int, @bMSBB int, @StroboCounter int, @StroboReference int, @NDID int, @IOMapping int, @LowSecurity bit, @PusherPinReverse bit, @FullMechanical bit, @DisableRCR bit, @Adaptive bit, @SiblingsKeyComp bit, @AccessControl bit, @KeyPassage bit, @GroupKeyControl bit, @TubularDesign bit, @AutoIncrement bit, @Type int, @Version int, @Reinforcement bit, @VarianteA int, @VarianteB int, @LOGSTag binary(4), @COptionCheckEnabled bit, @COptionUsed int) AS INSERT INTO dbo.Cylinders(IDSystem, ID, Latchbolted, FWVersion, SFWVersion, CylQuantityA, CylQuantityB, LockTypeA, LockTypeB, UIDA, UIDB, SignRandA, SignRandB, ProgrammedModeA, ProgrammedModeB, COptionsA, COptionsB, TDESI, TDESOutA, TDESOutB, aLSBA, aLSBB, aMSBA, aMSBB, bLSBA, bLSBB, bMSBA, bMSBB, StroboCounter, StroboReference, NDID, IOMapping, LowSecurity, PusherPinReverse, FullMechanical, DisableRCR, Adaptive, SiblingsKeyComp, AccessControl, KeyPassage, GroupKeyControl, TubularDesign, Type, Version, AutoIncrement, Reinforcement, VarianteA, VarianteB, LOGSTag, COptionCheckEnabled, COptionUsed) VALUES(@IDSystem, @ID, @Latchbolted, @FWVersion, @SFWVersion, @CylQuantityA, @CylQuantityB, @LockTypeA, @LockTypeB, @UIDA, @UIDB, @SignRandA, @SignRandB, @ProgrammedModeA, @ProgrammedModeB, @COptionsA, @COptionsB, @TDESI, @TDESOutA, @TDESOutB, @aLSBA, @aLSBB, @aMSBA, @aMSBB, @bLSBA, @bLSBB, @bMSBA, @bMSBB, @StroboCounter, @StroboReference, @NDID, @IOMapping, @LowSecurity, @PusherPinReverse, @FullMechanical, @DisableRCR, @Adaptive, @SiblingsKeyComp, @AccessControl, @KeyPassage, @GroupKeyControl, @TubularDesign, @Type, @Version, @AutoIncrement, @Reinforcement, @VarianteA, @VarianteB, @LOGSTag, @COptionCheckEnabled, @COptionUsed)").Execute();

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
            int DBUpdateCylinderID = 2108;

            // When update 2108 is already applied, this step does nothing. Running it as well
            // would add the same CKeys columns twice.
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(DBUpdateCylinderID, connection))
            {
                return;
            }

            int updated = connection.CreateQuery(@"ALTER TABLE [cKeys].[CKeys] ADD FWVersionCylA int DEFAULT 0 NOT NULL, FWVersionCylB int DEFAULT 0 NOT NULL").Execute();
            // Each key copies the FWVersion of the cylinder with the same system and ID to both
            // sides. Keys without a matching cylinder keep 0.
            int updated2 = connection.CreateQuery(@"UPDATE [cKeys].[CKeys] SET FWVersionCylA = Cyl.FWVersion, FWVersionCylB = Cyl.FWVersion FROM [cKeys].[CKeys] AS CKey INNER JOIN [cylinders].[Cylinders] AS Cyl ON CKey.IDSystem = Cyl.IDSystem AND CKey.ID = Cyl.ID").Execute();
            // CreateCKey now needs both per-side FW parameters.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE [cKeys].[CreateCKey](@IDSystem int, @ID int, @FWVersion int, @FWVersionCylA int, @FWVersionCylB int, @SignRandA int, @SignRandB int, @AccountNumber nvarchar(25), @TDESI int, @TDESOutA int, @TDESOutB int, @Counter int, @AuditTrailDepth int, @ExchangeMode int, @ExchangeDateTimeout int, @RevalidationTime int, @Deadbolt int, @BatteryType int, @AutoRenewal int, @SuperLock int, @SuppressDecommission int, @PurgeAuditTrail tinyint, @PurgeExchangeEvents tinyint, @DisableFullMasterUnlock tinyint, @EnforcePIN tinyint, @OneGestureOperation tinyint, @HoldDoorOpenEnabled tinyint, @MechanicalPin int) AS INSERT INTO [cKeys].[CKeys](IDSystem, Id, FWVersion, FWVersionCylA, FWVersionCylB, SignRandA, SignRandB, AccountNumber, TDESI, TDESOutA, TDESOutB, Counter, AuditTrailDepth, ExchangeMode, ExchangeDateTimeout, RevalidationTime, Deadbolt, BatteryType, AutoRenewal, SuperLock, SuppressDecommission, PurgeAuditTrail, PurgeExchangeEvents, DisableFullMasterUnlock, EnforcePIN, OneGestureOperation, HoldDoorOpenEnabled, MechanicalPin) VALUES(@IDSystem, @Id, @FWVersion, @FWVersionCylA, @FWVersionCylB, @SignRandA, @SignRandB, @AccountNumber, @TDESI, @TDESOutA, @TDESOutB, @Counter, @AuditTrailDepth, @ExchangeMode, @ExchangeDateTimeout, @RevalidationTime, @Deadbolt, @BatteryType, @AutoRenewal, @SuperLock, @SuppressDecommission, @PurgeAuditTrail, @PurgeExchangeEvents, @DisableFullMasterUnlock, @EnforcePIN, @OneGestureOperation, @HoldDoorOpenEnabled, @MechanicalPin)").Execute();

        }
    }
}
