/*
 * Four schema and data migrations for the Cylinders table, each a DBUpdateBase subclass whose
 * Execute runs SQL on the connection it is given. 2102 adds the integer columns CylQuantityA and
 * CylQuantityB. 2103 and 2104 redefine the CreateCylinder and UpdateCylinder stored procedures so
 * they take and write those columns, and the procedures work only once the columns exist. 2109 is
 * a data fix: it loads every cylinder through CylinderFieldIndexer and rewrites the COptions bytes
 * of each side that has COptions and is programmed in Functional mode. It then writes both
 * COptions columns back for every cylinder with at least one such side.
 */
using System.Collections.Generic;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{

    [DBUpdateInformation(2103, "Update create cylinder stored procedure to handle the new length types")]
    public class DBUpdate_2103 : DBUpdateBase
    {

        public DBUpdate_2103() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // ALTER PROCEDURE replaces the whole definition, so this parameter list is the
            // complete set that callers must pass. The INSERT column list and the VALUES list are
            // matched by position, not by name, so a new column has to be added at the same
            // position in both lists.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE CreateCylinder(@IDSystem int, @ID int, @Latchbolted tinyint, @FWVersion int, @SFWVersion int, @CylQuantityA int, @CylQuantityB int, @LockTypeA tinyint, @LockTypeB tinyint, @UIDA int, @UIDB int, @SignRandA int, @SignRandB int, @ProgrammedModeA tinyint, @ProgrammedModeB tinyint, @COptionsA binary(8), @COptionsB binary(8), @TDESI int, @TDESOutA int, @TDESOutB int, @aLSBA int, @aLSBB int, @aMSBA int, @aMSBB int, @bLSBA int, @bLSBB int, @bMSBA int, @bMSBB int, @StroboCounter int, @StroboReference int, @NDID int, @IOMapping int, @LowSecurity bit, @PusherPinReverse bit, @FullMechanical bit, @DisableRCR bit, @Adaptive bit, @SiblingsKeyComp bit, @AccessControl bit, @KeyPassage bit, @GroupKeyControl bit, @TubularDesign bit, @AutoIncrement bit, @Type int, @Version int, @Reinforcement bit, @VarianteA int, @VarianteB int, @LOGSTag binary(4), @COptionCheckEnabled bit, @COptionUsed int) AS INSERT INTO dbo.Cylinders(IDSystem, ID, Latchbolted, FWVersion, SFWVersion, CylQuantityA, CylQuantityB, LockTypeA, LockTypeB, UIDA, UIDB, SignRandA, SignRandB, ProgrammedModeA, ProgrammedModeB, COptionsA, COptionsB, TDESI, TDESOutA, TDESOutB, aLSBA, aLSBB, aMSBA, aMSBB, bLSBA, bLSBB, bMSBA, bMSBB, StroboCounter, StroboReference, NDID, IOMapping, LowSecurity, PusherPinReverse, FullMechanical, DisableRCR, Adaptive, SiblingsKeyComp, AccessControl, KeyPassage, GroupKeyControl, TubularDesign, Type, Version, AutoIncrement, Reinforcement, VarianteA, VarianteB, LOGSTag, COptionCheckEnabled, COptionUsed) VALUES(@IDSystem, @ID, @Latchbolted, @SFWVersion, @FWVersion, @CylQuantityA, @CylQuantityB, @LockTypeA, @LockTypeB, @UIDA, @UIDB, @SignRandA, @SignRandB, @ProgrammedModeA, @ProgrammedModeB, @COptionsA, @COptionsB, @TDESI, @TDESOutA, @TDESOutB, @aLSBA, @aLSBB, @aMSBA, @aMSBB, @bLSBA, @bLSBB, @bMSBA, @bMSBB, @StroboCounter, @StroboReference, @NDID, @IOMapping, @LowSecurity, @PusherPinReverse, @FullMechanical, @DisableRCR, @Adaptive, @SiblingsKeyComp, @AccessControl, @KeyPassage, @GroupKeyControl, @TubularDesign, @Type, @Version, @AutoIncrement, @Reinforcement, @VarianteA, @VarianteB, @LOGSTag, @COptionCheckEnabled, @COptionUsed)").Execute();
        }
    }

    [DBUpdateInformation(2109, "Update incorrect COptions on cylinders")]
    public class DBUpdate_2109 : DBUpdateBase
    {

        public DBUpdate_2109() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Of the columns selected here, the update below uses only IDSystem, ID,
            // ProgrammedModeA/B and COptionsA/B. The other values are read into the Cylinder
            // objects but never written back.
            IDatabaseQuery queryCylinders = connection.CreateQuery("SELECT IDSystem, ID, CylQuantityA, CylQuantityB, LockTypeA, LockTypeB, FWVersion, aLSBA, aLSBB, aMSBA, aMSBB, bLSBA, bLSBB, bMSBA, bMSBB, NDID, SFWVersion, UIDA, UIDB, SignRandA, SignRandB, ProgrammedModeA, ProgrammedModeB, COptionsA, COptionsB, AutoIncrement FROM dbo.Cylinders");

            CylinderFieldIndexer cylinderIndexer = new CylinderFieldIndexer();

            IDatabaseRows rowsCylinders = queryCylinders.ExecuteQuery(cylinderIndexer);

            int rowsCount = rowsCylinders.CountRows();

            List<Cylinder> cylinders = new List<Cylinder>();

            // The row count is fixed before the loop, and each pass decodes the current row and
            // then moves to the next one with NextRow.
            for (int i = 0; i < rowsCount; i++)
            {
                Cylinder cylinder = cylinderIndexer.Read(rowsCylinders);

                // A null COptionsA leaves side A untouched, and a side with null COptions never by
                // itself puts the cylinder into the update list.
                if(cylinder.COptionsA != null) {
                    if(cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional) {
                        // The result is always 8 bytes, matching the binary(8) COptions parameters
                        // of the stored procedures. Bytes past the source length stay 0, each byte
                        // equal to 31 becomes 0, and all other bytes are copied. For example, {31,
                        // 4, 31, 2, 0, 0, 0, 0} becomes {0, 4, 0, 2, 0, 0, 0, 0}.
                        byte[] COptionsA = new byte[8];

                        for(int j = 0; j < cylinder.COptionsA.COptions.Length; j++) {
                            if(cylinder.COptionsA.COptions[j] == 31) {
                                COptionsA[j] = 0;
                            } else {
                                COptionsA[j] = cylinder.COptionsA.COptions[j];
                            }
                        }

                        // Only the in-memory cylinder changes here; the database is written in the
                        // second loop.
                        cylinder.COptionsA = new CLIQAPICOptions(COptionsA);
                    }
                }

                // Side B is handled by the same rule as side A, and it depends only on B's own
                // mode, not on A's.
                if(cylinder.COptionsB != null) {
                    if(cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional) {
                        byte[] COptionsB = new byte[8];

                        for(int j = 0; j < cylinder.COptionsB.COptions.Length; j++) {
                            // On side B the value replaced with 0 is also 31, as on side A.
                            if(cylinder.COptionsB.COptions[j] == 31) {
                                COptionsB[j] = 0;
                            } else {
                                COptionsB[j] = cylinder.COptionsB.COptions[j];
                            }
                        }

                        cylinder.COptionsB = new CLIQAPICOptions(COptionsB);
                    }
                }
                
                // A cylinder is queued when either side has COptions in Functional mode, even if
                // no byte on that side was 31. Such a cylinder is rewritten with identical bytes.
                if(((cylinder.COptionsA != null) && cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                    || ((cylinder.COptionsB != null) && cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)) {
                    cylinders.Add(cylinder);
                }

                // The cursor must advance on every pass, including for cylinders that are not
                // queued. Without this, the next Read would decode the same row again.
                rowsCylinders.NextRow();
            }

            // Every row is read before the first UPDATE runs. Each queued cylinder then gets its
            // own parameterized UPDATE keyed by IDSystem and ID.
            for(int i = 0; i < cylinders.Count; i++) {
                Cylinder cylinder = cylinders[i];
                // The UPDATE always sets both columns, so a side with null COptions is written as
                // eight zero bytes.
                byte[] COptionsA = new byte[8];
                byte[] COptionsB = new byte[8];

                if(cylinder.COptionsA != null) {
                    COptionsA = cylinder.COptionsA.COptions;
                }
                if(cylinder.COptionsB != null) {
                    COptionsB = cylinder.COptionsB.COptions;
                }

                IDatabaseQuery updateQuery = connection.CreateQuery("UPDATE dbo.Cylinders SET COptionsA = @COptionsA, COptionsB = @COptionsB WHERE IDSystem = @IDSystem AND ID = @ID");

                updateQuery.AddParameter("@COptionsA", DatabaseParameterFieldType.ByteArray, COptionsA);
                updateQuery.AddParameter("@COptionsB", DatabaseParameterFieldType.ByteArray, COptionsB);
                updateQuery.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, cylinder.IDSystem);
                updateQuery.AddParameter("@ID", DatabaseParameterFieldType.Integer, cylinder.ID);

                // The affected row count is not checked, so a cylinder whose key no longer matches
                // any row updates nothing without an error.
                int affectedRows = updateQuery.Execute();
            }
        }
    }

    [DBUpdateInformation(2104, "Update update cylinder stored procedure to handle the new length types")]
    public class DBUpdate_2104 : DBUpdateBase
    {

        public DBUpdate_2104() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Rows are matched on both ID and IDSystem. Both parameters come last in the list, so
            // positional callers pass them after all the value parameters.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE UpdateCylinder(@Latchbolted tinyint, @FWVersion int, @SFWVersion int, @CylQuantityA int, @CylQuantityB int, @LockTypeA tinyint, @LockTypeB tinyint, @UIDA int, @UIDB int, @SignRandA int, @SignRandB int, @ProgrammedModeA tinyint, @ProgrammedModeB tinyint, @COptionsA binary(8), @COptionsB binary(8), @TDESI int, @TDESOutA int, @TDESOutB int, @aLSBA int, @aLSBB int, @aMSBA int, @aMSBB int, @bLSBA int, @bLSBB int, @bMSBA int, @bMSBB int, @StroboCounter int, @StroboReference int, @NDID int, @IOMapping int, @LowSecurity bit, @PusherPinReverse bit, @FullMechanical bit, @DisableRCR bit, @Adaptive bit, @SiblingsKeyComp bit, @AccessControl bit, @KeyPassage bit, @GroupKeyControl bit, @TubularDesign bit, @Type int, @Version int, @AutoIncrement bit, @Reinforcement bit, @VarianteA int, @VarianteB int, @LOGSTag binary(4), @COptionCheckEnabled bit, @COptionUsed int, @IDSystem int, @ID int) AS UPDATE dbo.Cylinders SET Latchbolted = @Latchbolted, FWVersion = @SFWVersion, SFWVersion = @FWVersion, CylQuantityA = @CylQuantityA, CylQuantityB = @CylQuantityB, LockTypeA = @LockTypeA, LockTypeB = @LockTypeB, UIDA = @UIDA, UIDB = @UIDB, SignRandA = @SignRandA, SignRandB = @SignRandB, ProgrammedModeA = @ProgrammedModeA, ProgrammedModeB = @ProgrammedModeB, COptionsA = @COptionsA, COptionsB = @COptionsB, TDESI = @TDESI, TDESOutA = @TDESOutA, TDESOutB = @TDESOutB, aLSBA = @aLSBA, aLSBB = @aLSBB, aMSBA = @aMSBA, aMSBB = @aMSBB, bLSBA = @bLSBA, bLSBB = @bLSBB, bMSBA = @bMSBA, bMSBB = @bMSBB, StroboCounter = @StroboCounter, StroboReference = @StroboReference, NDID = @NDID, IOMapping = @IOMapping, LowSecurity = @LowSecurity, PusherPinReverse = @PusherPinReverse, FullMechanical = @FullMechanical, DisableRCR = @DisableRCR, Adaptive = @Adaptive, SiblingsKeyComp = @SiblingsKeyComp, AccessControl = @AccessControl, KeyPassage = @KeyPassage, GroupKeyControl = @GroupKeyControl,  TubularDesign = @TubularDesign, Type = @Type, Version = @Version, AutoIncrement = @AutoIncrement, Reinforcement = @Reinforcement, VarianteA = @VarianteA, VarianteB = @VarianteB, LOGSTag = @LOGSTag, COptionCheckEnabled = @COptionCheckEnabled, COptionUsed = @COptionUsed WHERE ID = @ID AND IDSystem = @IDSystem").Execute();
        }
    }

    [DBUpdateInformation(2102, "Change cylinder lengths from integer to string")]
    public class DBUpdate_2102 : DBUpdateBase
    {

        public DBUpdate_2102() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Because the column is NOT NULL with a DEFAULT, every existing cylinder row gets 0 in
            // it as part of the ALTER.
            int updated = connection.CreateQuery(@"ALTER TABLE dbo.Cylinders ADD CylQuantityA int DEFAULT 0 NOT NULL").Execute();
            int updated2 = connection.CreateQuery(@"ALTER TABLE dbo.Cylinders ADD CylQuantityB int DEFAULT 0 NOT NULL").Execute();
        }
    }
}
