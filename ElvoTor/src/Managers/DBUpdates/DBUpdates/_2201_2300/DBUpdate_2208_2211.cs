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
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE CreateCylinder(@IDSystem int, @ID int, @Latchbolted tinyint, @FWVersion int, @BRISANIACylinderGroupID int, @SFWVersion int, @CylQuantityA int, @CylQuantityB int, @LockTypeA tinyint, @LockTypeB tinyint, @UIDA int, @UIDB int, @SignRandA int, @SignRandB int, @ProgrammedModeA tinyint, @ProgrammedModeB tinyint, @COptionsA binary(8), @COptionsB binary(8), @TDESI int, @TDESOutA int, @TDESOutB int, @aLSBA int, @aLSBB int, @aMSBA int, @aMSBB int, @bLSBA int, @bLSBB int, @bMSBA int, @bMSBB int, @StroboCounter int, @StroboReference int, @NDID int, @IOMapping int, @LowSecurity bit, @PusherPinReverse bit, @FullMechanical bit, @DisableRCR bit, @Adaptive bit, @SiblingsKeyComp bit, @AccessControl bit, @KeyPassage bit, @GroupKeyControl bit, @TubularDesign bit, @AutoIncrement bit, @Type int, @Version int, @Reinforcement bit, @VarianteA int, @VarianteB int, @LOGSTag binary(4), @COptionCheckEnabled bit, @COptionUsed int) AS INSERT INTO dbo.Cylinders(IDSystem, ID, Latchbolted, FWVersion, SFWVersion, CylQuantityA, CylQuantityB, LockTypeA, LockTypeB, UIDA, UIDB, SignRandA, SignRandB, ProgrammedModeA, ProgrammedModeB, COptionsA, COptionsB, TDESI, TDESOutA, TDESOutB, aLSBA, aLSBB, aMSBA, aMSBB, bLSBA, bLSBB, bMSBA, bMSBB, StroboCounter, StroboReference, NDID, IOMapping, LowSecurity, PusherPinReverse, FullMechanical, DisableRCR, Adaptive, SiblingsKeyComp, AccessControl, KeyPassage, GroupKeyControl, TubularDesign, Type, Version, AutoIncrement, Reinforcement, VarianteA, VarianteB, LOGSTag, COptionCheckEnabled, COptionUsed, BRISANIAGroupID) VALUES(@IDSystem, @ID, @Latchbolted, @FWVersion, @SFWVersion, @CylQuantityA, @CylQuantityB, @LockTypeA, @LockTypeB, @UIDA, @UIDB, @SignRandA, @SignRandB, @ProgrammedModeA, @ProgrammedModeB, @COptionsA, @COptionsB, @TDESI, @TDESOutA, @TDESOutB, @aLSBA, @aLSBB, @aMSBA, @aMSBB, @bLSBA, @bLSBB, @bMSBA, @bMSBB, @StroboCounter, @StroboReference, @NDID, @IOMapping, @LowSecurity, @PusherPinReverse, @FullMechanical, @DisableRCR, @Adaptive, @SiblingsKeyComp, @AccessControl, @KeyPassage, @GroupKeyControl, @TubularDesign, @Type, @Version, @AutoIncrement, @Reinforcement, @VarianteA, @VarianteB, @LOGSTag, @COptionCheckEnabled, @COptionUsed, @BRISANIACylinderGroupID)").Execute();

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
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE CreateCylinder(@IDSystem int, @ID int, @Latchbolted tinyint, @FWVersion int, @BRISANIACylinderGroupID int, @SFWVersion int, @CylQuantityA int, @CylQuantityB int, @LockTypeA tinyint, @LockTypeB tinyint, @UIDA int, @UIDB int, @SignRandA int, @SignRandB int, @ProgrammedModeA tinyint, @ProgrammedModeB tinyint, @COptionsA binary(8), @COptionsB binary(8), @TDESI int, @TDESOutA int, @TDESOutB int, @aLSBA int, @aLSBB int, @aMSBA int, @aMSBB int, @bLSBA int, @bLSBB int, @bMSBA int, @bMSBB int, @StroboCounter int, @StroboReference int, @NDID int, @IOMapping int, @LowSecurity bit, @PusherPinReverse bit, @FullMechanical bit, @DisableRCR bit, @Adaptive bit, @SiblingsKeyComp bit, @AccessControl bit, @KeyPassage bit, @GroupKeyControl bit, @TubularDesign bit, @AutoIncrement bit, @Type int, @Version int, @Reinforcement bit, @VarianteA int, @VarianteB int, @LOGSTag binary(4), @COptionCheckEnabled bit, @COptionUsed int) AS INSERT INTO dbo.Cylinders(IDSystem, ID, Latchbolted, FWVersion, SFWVersion, CylQuantityA, CylQuantityB, LockTypeA, LockTypeB, UIDA, UIDB, SignRandA, SignRandB, ProgrammedModeA, ProgrammedModeB, COptionsA, COptionsB, TDESI, TDESOutA, TDESOutB, aLSBA, aLSBB, aMSBA, aMSBB, bLSBA, bLSBB, bMSBA, bMSBB, StroboCounter, StroboReference, NDID, IOMapping, LowSecurity, PusherPinReverse, FullMechanical, DisableRCR, Adaptive, SiblingsKeyComp, AccessControl, KeyPassage, GroupKeyControl, TubularDesign, Type, Version, AutoIncrement, Reinforcement, VarianteA, VarianteB, LOGSTag, COptionCheckEnabled, COptionUsed, BRISANIAGroupID) VALUES(@IDSystem, @ID, @Latchbolted, @FWVersion, @SFWVersion, @CylQuantityA, @CylQuantityB, @LockTypeA, @LockTypeB, @UIDA, @UIDB, @SignRandA, @SignRandB, @ProgrammedModeA, @ProgrammedModeB, @COptionsA, @COptionsB, @TDESI, @TDESOutA, @TDESOutB, @aLSBA, @aLSBB, @aMSBA, @aMSBB, @bLSBA, @bLSBB, @bMSBA, @bMSBB, @StroboCounter, @StroboReference, @NDID, @IOMapping, @LowSecurity, @PusherPinReverse, @FullMechanical, @DisableRCR, @Adaptive, @SiblingsKeyComp, @AccessControl, @KeyPassage, @GroupKeyControl, @TubularDesign, @Type, @Version, @AutoIncrement, @Reinforcement, @VarianteA, @VarianteB, @LOGSTag, @COptionCheckEnabled, @COptionUsed, @BRISANIACylinderGroupID)").Execute();

        }
    }
}
