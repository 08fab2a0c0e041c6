/*
 * Rewrites the stored option bytes of each cylinder whose side A or side B is in Functional mode,
 * unless id 757 is reported as applied. It reads the whole cylinder list through
 * CylinderFieldIndexer and changes the COptions array of every Functional side in memory. It
 * collects each cylinder with at least one changed side. A second pass then writes both option
 * columns of each collected cylinder back with an UPDATE keyed on system id and model id.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using System.Collections.Generic;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    [DBUpdateInformation(1055, "Fix EnableAuditTrail value for existing cylinders")]
    public class DBUpdate_1055 : DBUpdateBase
    {
        public DBUpdate_1055()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int id = 757;

            // If the manager reports id 757 as applied, nothing is read or written.
            if (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(id, connection))
                return;

            IDatabaseQuery createCylinderQuery = connection.CreateQuery(Database.Types.DatabaseProcedures.Get_cylindersGetCylinderList());

            CylinderFieldIndexer CylinderIndexer = new CylinderFieldIndexer();

            // The indexer is used both to run the query and, below, to turn the current row into a
            // Cylinder.
            IDatabaseRows cylinderRows = createCylinderQuery.ExecuteQuery(CylinderIndexer);

            int rowCount = cylinderRows.CountRows();

            List<Cylinder> ModifiedCylinders = new List<Cylinder>();

            // The loop runs exactly CountRows times, and NextRow at the end of each pass moves to
            // the next row. An empty list therefore reads nothing and updates nothing.
            for (int i=0; i < rowCount; i++)
            {

                Cylinder cyl = CylinderIndexer.Read(cylinderRows);

                // A side whose options are null is skipped even when its mode is Functional.
                if (cyl.COptionsA != null)
                {

                    if (cyl.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                    {
                        byte[] newCoptions = new byte[8];

                        // Each non-zero byte drops by one. A zero at index 1 becomes 1, and any
                        // other zero stays 0. Example: {3,0,0,1} gives {2,1,0,0,0,0,0,0}. The
                        // result is always 8 bytes, so the source must hold at most 8, and a
                        // shorter source leaves the tail zero.
                        for (int j = 0; j < cyl.COptionsA.COptions.Length; j++)
                        {
                            if (cyl.COptionsA.COptions[j] != 0)
                                newCoptions[j] = (byte)(cyl.COptionsA.COptions[j] - 1);
                            else
                            {
                                if (j == 1)
                                    newCoptions[j] = (byte)(cyl.COptionsA.COptions[j] + 1);
                            }
                        }

                        cyl.COptionsA = new CLIQAPICOptions(newCoptions);

                    }
                }

                if (cyl.COptionsB != null)
                {

                    // Side B gets the same byte change as side A, independently, so one cylinder
                    // can have both sides rewritten.
                    if (cyl.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                    {
                        byte[] newCoptions = new byte[8];

                        for (int j = 0; j < cyl.COptionsB.COptions.Length; j++)
                        {
                            if (cyl.COptionsB.COptions[j] != 0)
                                newCoptions[j] = (byte)(cyl.COptionsB.COptions[j] - 1);
                            else
                            {
                                if (j == 1)
                                    newCoptions[j] = (byte)(cyl.COptionsB.COptions[j] + 1);
                            }
                        }

                        cyl.COptionsB = new CLIQAPICOptions(newCoptions);
                    }

                }

                // After the change, a Functional side always has non-null options. This test
                // therefore keeps exactly the cylinders where some side was rewritten, and no
                // other cylinder is written back.
                if ((cyl.COptionsA != null && cyl.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                    || (cyl.COptionsB != null && cyl.ProgrammedModeB == CLIQAPIProgrammingMode.Functional))
                    ModifiedCylinders.Add(cyl);

                cylinderRows.NextRow();
            }

            // Updates start only after every row has been read, so no UPDATE is sent while the
            // result set is being walked.
            for (int i = 0; i < ModifiedCylinders.Count; i++)
            {
                Cylinder cyl = ModifiedCylinders[i];

                // The UPDATE always sets both columns. A null side is stored as 8 zero bytes, and
                // a non-Functional side is written back as it was read.
                byte[] CoptionsA = new byte[8];
                byte[] CoptionsB = new byte[8];

                if (cyl.COptionsA != null)
                    CoptionsA = cyl.COptionsA.COptions;

                if (cyl.COptionsB != null)
                    CoptionsB = cyl.COptionsB.COptions;

                // The system and model ids go into the WHERE clause as their ToString text, while
                // the two option arrays are passed as ByteArray parameters.
                IDatabaseQuery updateQuery = connection.CreateQuery("UPDATE cylinders.cylinder SET COptions_A=@COptionsA,COptions_B=@COptionsB WHERE cSystemID=" + cyl.IDSystem.ToString() + " AND cModelID=" + cyl.ID.ToString());
                updateQuery.AddParameter("COptionsA", Managers.Database.Types.DatabaseParameterFieldType.ByteArray, CoptionsA);
                updateQuery.AddParameter("COptionsB", Managers.Database.Types.DatabaseParameterFieldType.ByteArray, CoptionsB);

                int retVal = updateQuery.Execute();

            }



        }
    }
}
