/*
 * Backs up and restores the general column layout settings. GetData runs the per-user columns
 * stored procedure with user and collection both 0. Each row becomes one setting built from its
 * integer list ID in column 0 and its raw bytes in column 1. SaveData restores the settings one by
 * one in list order. When serialized to XML, the settings appear as repeated GeneralColumnsSetting
 * elements directly under GeneralColumns.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("GeneralColumns")]
    public class MBSectionGeneralColumns : MBDataPart
    {
        public MBSectionGeneralColumns()
        {
            // Starting with an empty list lets GetData append rows and lets SaveData run with
            // nothing to do when no settings were loaded.
            ColumnsSettings = new List<MBSectionGeneralColumnsSetting>();
        }
        [XmlElement("GeneralColumnsSetting")]
        public List<MBSectionGeneralColumnsSetting> ColumnsSettings { get; set; }
        public void GetData(MBContext context)
        {
            using (var databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                var commandGetColumnsSettings = databaseConnection.CreateCommand(StoredProcedureNames.Columns.GetAllColumnsByUser);
                // Both keys are fixed at 0. The restore passes the same 0, 0 pair to
                // ColumnsTransceiver.CreateColumns, so settings are read and written under
                // matching keys.
                commandGetColumnsSettings.AddParameter("@ID_User", DatabaseParameterFieldType.Integer, 0);
                commandGetColumnsSettings.AddParameter("@Collection", DatabaseParameterFieldType.Integer, 0);
                var rows = commandGetColumnsSettings.ExecuteQuery();
                var cRows = rows.CountRows();
                // GetInteger(0) and GetBytes(1) read the current row, and NextRow advances only
                // after that row has been stored.
                for (var iRow = 0; iRow < cRows; iRow++)
                {
                    var columnSettings = new MBSectionGeneralColumnsSetting();
                    columnSettings.GetData(context, rows.GetInteger(0),
                        rows.GetBytes(1));
                    ColumnsSettings.Add(columnSettings);
                    rows.NextRow();
                }
                // The result set is closed inside the using block, before the connection is
                // disposed.
                rows.Close();
            }
        }
        public void SaveData(MBContext context)
        {
            var cColumnsSettings = ColumnsSettings.Count;
            for (var iSetting = 0; iSetting < cColumnsSettings; iSetting++)
            {
                ColumnsSettings[iSetting].SaveData(context);
            }
        }
    }
}
