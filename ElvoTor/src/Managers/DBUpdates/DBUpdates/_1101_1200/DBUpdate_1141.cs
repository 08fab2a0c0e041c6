/*
 * Clears the use-schedule flag on electronic keys whose schedule is empty, for systems with
 * SYST_TYPE 1 and SYST_PROGRAMMED_MODE 0. It first reads those system IDs, then loads each
 * system's keys through the key field indexer. It decides per key whether the flag must be false,
 * and writes back only the keys whose flag changed, using the full-row update procedure. The flag
 * is only ever cleared here and never set, so every write turns true into false. All reads and
 * writes use the one connection that is passed to Execute.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.KeySchedules;
using System;
using System.Collections.Generic;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1141, "Update use schedule for keys that have empty schedules")]
    public class DBUpdate_1141 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_1141() : base()
        {
        }

        #endregion Constructor

        #region Update

        /// <summary>
        /// Runs in two phases on the given connection: it reads and closes the system list, then
        /// loads and updates the keys system by system. Each key reader is closed before any update
        /// command runs on the same connection.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // System IDs are copied into a list and the reader is closed before any per-system
            // command is created, so no system reader is still open while later commands run.
            IDatabaseRows dbRows = connection.CreateQuery(@"SELECT ID_SYSTEM,SYST_NAME FROM BASE_SYSTEMS WHERE SYST_TYPE = 1 AND SYST_PROGRAMMED_MODE = 0").ExecuteQuery();

            List<int> systemIdsToUse = new List<int>();
            int rowCount = dbRows.CountRows();

            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                // GetInteger and GetString read the current row, and NextRow below moves to the
                // next row. Each of the rowCount passes therefore reads one row in order.
                int idSystem = dbRows.GetInteger(0);
                string systemName = dbRows.GetString(1).Trim();
     
                systemIdsToUse.Add(idSystem); 
                dbRows.NextRow();
            }

            dbRows.Close();

            rowCount = systemIdsToUse.Count;

            // rowCount is reused as the number of collected IDs. An empty result skips all
            // updates.
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                int idSystem = systemIdsToUse[rowIndex];

                ElectronicKeyFieldIndexer keyIndexer = new ElectronicKeyFieldIndexer();
                List<ElectronicKey> electronicKeys = new List<ElectronicKey>();

                IDatabaseCommand selectCommand = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem);
                IDatabaseCommand paramCommnad = selectCommand.AddParameter("@ID_SYSTEM", DatabaseParameterFieldType.Integer, idSystem);
                // The indexer is passed to ExecuteQuery and is then used again to map each row
                // into an ElectronicKey, so the same instance must serve both calls.
                IDatabaseRows keyDBRows = selectCommand.ExecuteQuery(keyIndexer);

                int keyCount = keyDBRows.CountRows();

                // Counts from 1 to keyCount inclusive, so it reads exactly keyCount rows, the same
                // as a zero-based loop.
                for (int keyIndex = 1; keyIndex <= keyCount; keyIndex++)
                {
                    ElectronicKey electronicKey = keyIndexer.Read(keyDBRows);
                    electronicKeys.Add(electronicKey);
                    keyDBRows.NextRow();
                }

                keyDBRows.Close();

                // Keys are fully loaded and the reader is closed before any update runs, so
                // updates never overlap with an open key reader.
                foreach (ElectronicKey electronicKey in electronicKeys)
                {
                    // The original flag is kept so that only keys whose flag actually changes are
                    // written back.
                    bool oldUseScheduleValue = electronicKey.UseSchedule;

                    // The cast requires ScheduleData to be a KeyStandardSchedule whenever the mode
                    // is Standard; any other runtime type throws InvalidCastException.
                    if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                    {
                        if (!((KeyStandardSchedule)electronicKey.ScheduleData).HasInformation())
                        {
                            electronicKey.UseSchedule = false;
                        }
                    }

                    if (electronicKey.ScheduleMode == KeyScheduleMode.Advanced)
                    {
                        if (!((KeyAdvancedSchedule)electronicKey.ScheduleData).HasInformation())
                        {
                            electronicKey.UseSchedule = false;
                        }
                    }

                    // Mode None always clears the flag, whatever ScheduleData holds. A mode other
                    // than None, Standard or Advanced leaves the flag as loaded.
                    if (electronicKey.ScheduleMode == KeyScheduleMode.None)
                    {
                        electronicKey.UseSchedule = false;
                    }

                    // Because the flag can only move from true to false, this is true only for
                    // keys that had UseSchedule set and were cleared above.
                    if (oldUseScheduleValue != electronicKey.UseSchedule)
                    {
                       // The update procedure takes the whole key row, so every column is resent
                       // with its loaded value. Only the use-schedule flag and the mapped job
                       // element status can differ from what was read.
                       IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.UpdateElectronicKey);

                        IDatabaseCommand paramCommand = command.AddParameter("@ID_SYSTEM", DatabaseParameterFieldType.Integer, electronicKey.IDSystem);
                        paramCommand = command.AddParameter("@ID_KEY", DatabaseParameterFieldType.Integer, electronicKey.ID);
                        paramCommand = command.AddParameter("@ELKE_NAME", DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Name, electronicKey.Name);
                        paramCommand = command.AddParameter("@ELKE_MARKING", DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Marking, electronicKey.Marking);
                        paramCommand = command.AddParameter("@ELKE_ALT_MARKING", DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.AltMarking, electronicKey.AltMarking);
                        paramCommand = command.AddParameter("@ELKE_NOTES", DatabaseParameterFieldType.String, electronicKey.Notes);
                        paramCommand = command.AddParameter("@ELKE_STATUS", DatabaseParameterFieldType.Byte, electronicKey.Status);
                        paramCommand = command.AddParameter("@ELKE_ID_KEYHOLDER", DatabaseParameterFieldType.Integer, electronicKey.IDKeyHolder);
                        paramCommand = command.AddParameter("@ELKE_ID_HANDOUT", DatabaseParameterFieldType.Integer, electronicKey.IDHandOut);
                        paramCommand = command.AddParameter("@ELKE_ID_HANDIN", DatabaseParameterFieldType.Integer, electronicKey.IDHandIn);
                        paramCommand = command.AddParameter("@ELKE_CLIQ_GROUP", DatabaseParameterFieldType.Integer, electronicKey.CLIQGroup);
                        paramCommand = command.AddParameter("@ELKE_CLIQ_UID", DatabaseParameterFieldType.Integer, electronicKey.CLIQUID);
                        paramCommand = command.AddParameter("@ELKE_ASIC_VERSION", DatabaseParameterFieldType.Byte, electronicKey.ASICVersion);
                        paramCommand = command.AddParameter("@ELKE_PROGRAMMED_MODE", DatabaseParameterFieldType.Byte, electronicKey.ProgrammedMode);
                        paramCommand = command.AddParameter("@ELKE_FIRMWARE_VER_MAJOR", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Major);
                        paramCommand = command.AddParameter("@ELKE_FIRMWARE_VER_MINOR", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Minor);
                        paramCommand = command.AddParameter("@ELKE_FIRMWARE_VER_STAMP", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Stamp);
                        paramCommand = command.AddParameter("@ELKE_SCHEDULE_MODE", DatabaseParameterFieldType.Byte, electronicKey.ScheduleMode);
                        // The schedule object is turned back into bytes according to its mode, so
                        // ScheduleMode and ScheduleData must stay consistent, just as they must
                        // for the casts above.
                        paramCommand = command.AddParameter("@ELKE_SCHEDULE_DATA", DatabaseParameterFieldType.ByteArray, new KeyScheduleUtils().KeyScheduleDataToBytes(electronicKey.ScheduleMode, electronicKey.ScheduleData));
                        paramCommand = command.AddParameter("@ELKE_VALIDITY_MODE", DatabaseParameterFieldType.Byte, electronicKey.ValidityMode);
                        paramCommand = command.AddParameter("@ELKE_VALIDITY_FROM", DatabaseParameterFieldType.DateTime, electronicKey.ValidityFrom);
                        paramCommand = command.AddParameter("@ELKE_VALIDITY_TO", DatabaseParameterFieldType.DateTime, electronicKey.ValidityTo);
                        paramCommand = command.AddParameter("@ELKE_DST_SUMMER", DatabaseParameterFieldType.DateTime, electronicKey.DSTSummer);
                        paramCommand = command.AddParameter("@ELKE_DST_WINTER", DatabaseParameterFieldType.DateTime, electronicKey.DSTWinter);
                        // The status is passed through RemoveCurrentKeyJobElementStatus, so the
                        // rewrite can also change the stored job element status, for example from
                        // CurrentKey to None.
                        paramCommand = command.AddParameter("@ELKE_JOB_ELEMENT_STATUS", DatabaseParameterFieldType.Byte, RemoveCurrentKeyJobElementStatus(electronicKey.JobElementStatus));
                        paramCommand = command.AddParameter("@ELKE_LAST_DST_UPDATE", DatabaseParameterFieldType.DateTime, electronicKey.LastDSTUpdate);
                        paramCommand = command.AddParameter("@ELKE_STATUS_CHANGED_NOTES", DatabaseParameterFieldType.String, electronicKey.StatusChangedNotes);
                        paramCommand = command.AddParameter("@ELKE_USE_SCHEDULE", DatabaseParameterFieldType.Boolean, electronicKey.UseSchedule);
                        
                        // DateTime.MinValue stands for "no audit trail saving time" and is stored
                        // as a database null rather than as the minimum date.
                        if (electronicKey.LastAuditTrailSavingDateTime != DateTime.MinValue)
                        {
                            paramCommand = command.AddParameter("@ELKE_LAST_AUDIT_TRAIL_SAVING_DATETIME", DatabaseParameterFieldType.DateTime, electronicKey.LastAuditTrailSavingDateTime);
                        }
                        else
                        {
                            paramCommand = command.AddParameter("@ELKE_LAST_AUDIT_TRAIL_SAVING_DATETIME", DatabaseParameterFieldType.DateTime, null);
                        }

                        paramCommand = command.AddParameter("@ELKE_ARTICLE_NUMBER", DatabaseParameterFieldType.String, DataModelSizes.ElectronicKeys.ArticleNumber, electronicKey.ArticleNumber);
                        paramCommand = command.AddParameter("@ELKE_LOAL_MAX_SIZE", DatabaseParameterFieldType.Integer, electronicKey.LOALMaxSize);
                       
                        // Each changed key is written with its own command immediately. Nothing
                        // batches the writes or wraps them in a transaction here.
                        int result = command.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Strips the "current key" part of a job element status. CurrentKey becomes None,
        /// CurrentDynamicKeyPending becomes DynamicKeyPending, and any other value, such as None or
        /// DynamicKeyPending, is returned unchanged.
        /// </summary>
        private JobElementStatus RemoveCurrentKeyJobElementStatus(JobElementStatus jobElementStatus)
        {
            if (jobElementStatus != JobElementStatus.CurrentKey)
            {
                if (jobElementStatus == JobElementStatus.CurrentDynamicKeyPending)
                {
                    return JobElementStatus.DynamicKeyPending;
                }
                return jobElementStatus;
            }

            return JobElementStatus.None;
        }
        #endregion Update
    }
}
