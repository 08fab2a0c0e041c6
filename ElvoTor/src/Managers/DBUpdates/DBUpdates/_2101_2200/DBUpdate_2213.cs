/*
 * Update 2213 rewrites the COptions byte arrays of cylinders in [cylinders].[Cylinders], unless
 * update 2109 is recorded as applied. It reads every cylinder through CylinderFieldIndexer. On
 * each side that has options and is programmed Functional, it clears bytes equal to 31 on side A
 * and bytes equal to 32 on side B, and it collects each such cylinder. Only after the whole result
 * set is read does it issue one parameterized UPDATE per collected cylinder, writing both sides
 * back.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using System.Collections.Generic;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    [DBUpdateInformation(2213, "Update incorrect COptions on cylinders")]
    public class DBUpdate_2213 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2213()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// 1. Find all cylinders that should be updated.
        /// 2. Do the change
        /// </summary>
        /// <param name="connection"></param>
        public override void Execute(IDatabaseConnection connection)
        {
            // When update 2109 is already recorded as applied, this update returns without reading
            // or changing any cylinder.
            int dbUpdate = 2109;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(dbUpdate, connection) == true)
            {
                return;
            }

            string queryString = "SELECT ID, IDSystem, ProgrammedModeA, ProgrammedModeB, COptionsA, COptionsB FROM [cylinders].[Cylinders]";
            IDatabaseQuery query = connection.CreateQuery(queryString);
            CylinderFieldIndexer fieldIndexer = new CylinderFieldIndexer();
            IDatabaseRows rows = query.ExecuteQuery(fieldIndexer);
            // The row count is taken once. Each pass reads the current row through the indexer and
            // advances with NextRow at the end, so each row is visited once.
            int rowCount = rows.CountRows();
            List<Cylinder> cylinders = new List<Cylinder>();            

            for (int i = 0; i < rowCount; i++)
            {                
                Cylinder cylinder = fieldIndexer.Read(rows);

                // Do not update if there are no CoptionsA
                if (cylinder.COptionsA != null)
                {
                    // Do not update if currently not programmed functional
                    if (cylinder.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                    {
                        // The corrected copy is always 8 bytes, and a shorter source leaves
                        // trailing zeros. Bytes other than 31 are copied unchanged; for example,
                        // {5,31,2,31,0,0,0,0} becomes {5,0,2,0,0,0,0,0}.
                        byte[] correctedCOptionsAsBytes = new byte[8];

                        for (int j = 0; j < cylinder.COptionsA.COptions.Length; j++)
                        {
                            if (cylinder.COptionsA.COptions[j] == 31) // We found the incorrect COption 31, change it to 0
                            {
                                correctedCOptionsAsBytes[j] = 0; // Change the COption to 0
                            }
                            else
                            {
                                correctedCOptionsAsBytes[j] = cylinder.COptionsA.COptions[j]; // No change needed
                            }
                        }

                        cylinder.COptionsA = new CLIQAPICOptions(correctedCOptionsAsBytes);
                    }
                }

                // Do not update if there are no COptionsB
                if (cylinder.COptionsB != null)
                {
                    // Do not update if currently not programmed functional
                    if (cylinder.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
                    {
                        // Side B clears 32 instead of 31, using the same 8-byte copy; for example,
                        // {32,4,0,0,0,0,0,0} becomes {0,4,0,0,0,0,0,0}.
                        byte[] correctedCOptionsBAsBytes = new byte[8];

                        for (int j = 0; j < cylinder.COptionsB.COptions.Length; j++)
                        {
                            if (cylinder.COptionsB.COptions[j] == 32) // We found the incorrect COption 32, change it to 0
                            {
                                correctedCOptionsBAsBytes[j] = 0; // Change the COption to 0
                            }
                            else
                            {
                                correctedCOptionsBAsBytes[j] = cylinder.COptionsB.COptions[j]; // No change needed
                            }
                        }
                        cylinder.COptionsB = new CLIQAPICOptions(correctedCOptionsBAsBytes);
                    }
                }

                // Because && binds tighter than ||, a cylinder is kept when side A or side B has
                // options and is Functional, even if no byte was 31 or 32. Such cylinders are
                // written back with unchanged bytes.
                if ((cylinder.COptionsA != null) && (cylinder.ProgrammedModeA == CLIQApi.Types.CLIQAPIProgrammingMode.Functional) ||
                      (cylinder.COptionsB != null) && (cylinder.ProgrammedModeB == CLIQApi.Types.CLIQAPIProgrammingMode.Functional))
                {
                    // Add this cylinder to the list of cylinders that need updating
                    cylinders.Add(cylinder);
                }

                rows.NextRow();
            }

            // Update the cylinders
            for (int i = 0; i < cylinders.Count; i++)
            {
                Cylinder cylinder = cylinders[i];
                // A side with null COptions is written as 8 zero bytes rather than NULL. A side
                // that is not Functional keeps the bytes it was read with, since it was never
                // replaced above.
                byte[] cOptionsAAsBytes = new byte[8];
                byte[] cOptionsBAsBytes = new byte[8];

                if (cylinder.COptionsA != null)
                {
                    cOptionsAAsBytes = cylinder.COptionsA.COptions;
                }

                if (cylinder.COptionsB != null)
                {
                    cOptionsBAsBytes = cylinder.COptionsB.COptions;
                }

                // IDSystem and ID are formatted into the WHERE clause to target the rows matching
                // the collected cylinder. The option arrays go in as byte-array parameters.
                string updateQueryString = "UPDATE [cylinders].[Cylinders] SET COptionsA = @COptionsA, COptionsB = @COptionsB WHERE IDSystem = " + cylinder.IDSystem.ToString() + " AND ID = " + cylinder.ID.ToString();
                IDatabaseQuery updateQuery = connection.CreateQuery(updateQueryString);
                updateQuery.AddParameter("@COptionsA", DatabaseParameterFieldType.ByteArray, cOptionsAAsBytes);
                updateQuery.AddParameter("@COptionsB", DatabaseParameterFieldType.ByteArray, cOptionsBAsBytes);
                int rowsAffected = updateQuery.Execute();
            }
        }
        #endregion
    }
}
