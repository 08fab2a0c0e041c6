/*
 * Update 2507 repeats the COptions correction of update 2213, but against site.Cylinders. It
 * returns without changes when update 2109 or update 2213 is already recorded as applied. Every
 * cylinder is read through CylinderFieldIndexer, and on each side that has options and is
 * programmed Functional, side A bytes of 31 and side B bytes of 32 become 0. Affected cylinders
 * are gathered in a list during the read, and only then is one parameterized UPDATE issued per
 * cylinder, writing both sides.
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
    [DBUpdateInformation(2507, "Update incorrect COptions on cylinders")]
    public class DBUpdate_2507 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2507()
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
            // Either check returning true ends the update, so cylinders are left alone when 2109
            // or 2213 is already recorded as applied.
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(2109, connection) == true)
            {
                return;
            }
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(2213, connection) == true)
            {
                return;
            }

            // Both the SELECT here and the later UPDATE use site.Cylinders, whereas update 2213
            // works on [cylinders].[Cylinders].
            string queryString = "SELECT ID, IDSystem, ProgrammedModeA, ProgrammedModeB, COptionsA, COptionsB FROM site.Cylinders";
            IDatabaseQuery query = connection.CreateQuery(queryString);
            CylinderFieldIndexer fieldIndexer = new CylinderFieldIndexer();
            IDatabaseRows rows = query.ExecuteQuery(fieldIndexer);
            // The count is fixed before the loop. Each pass reads the current row via the indexer
            // and moves on with NextRow, so all rows are read before any is written.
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
                        // Side A is copied into 8 bytes: bytes equal to 31 become 0 and the others
                        // are copied, and a shorter source leaves trailing zeros. For example,
                        // {31,7,31} gives {0,7,0,0,0,0,0,0}.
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
                        // Side B clears 32 instead of 31; for example, {1,32,32,0,0,0,0,0} gives
                        // {1,0,0,0,0,0,0,0}.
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

                // Because && binds tighter than ||, a cylinder is collected when either side has
                // options and is Functional, whether or not any byte changed. All such cylinders
                // are therefore rewritten.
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
                // Null sides are written as 8 zero bytes rather than NULL. A non-null side that is
                // not Functional is written back with the bytes it was read with.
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

                // IDSystem and ID are appended as text to select the collected cylinder's rows,
                // while both option arrays travel as byte-array parameters.
                string updateQueryString = "UPDATE site.Cylinders SET COptionsA = @COptionsA, COptionsB = @COptionsB WHERE IDSystem = " + cylinder.IDSystem.ToString() + " AND ID = " + cylinder.ID.ToString();
                IDatabaseQuery updateQuery = connection.CreateQuery(updateQueryString);
                updateQuery.AddParameter("@COptionsA", DatabaseParameterFieldType.ByteArray, cOptionsAAsBytes);
                updateQuery.AddParameter("@COptionsB", DatabaseParameterFieldType.ByteArray, cOptionsBAsBytes);
                int rowsAffected = updateQuery.Execute();
            }
        }
        #endregion
    }
}
