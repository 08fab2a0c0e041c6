/*
 * Migration step 1148 runs one script, the text held in
 * StoredProcedureNames.AesSystemKeys.AddVersionAndV2PreWallPDKeyFields, through CreateQuery on the
 * connection passed to Execute.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1148, "Add fields Version and KV2HmacKey to the AES_SystemKeys table")]
    public class DBUpdate_1148 : DBUpdateBase
    {
        public DBUpdate_1148()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The constant goes to CreateQuery, as plain SQL does in step 1136, not to
            // CreateCommand.
            int r = connection.CreateQuery(StoredProcedureNames.AesSystemKeys.AddVersionAndV2PreWallPDKeyFields).Execute();
        }
    }
}
