/*
 * Wraps one MBImportResult in a ParameterBase. The private setter limits assignment to the
 * constructor, so Result can't be reassigned afterward.
 */
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore
{
    public class RestoreBackupResultParameter : ParameterBase
    {
        private MBImportResult _Result;

        public MBImportResult Result
        {
            get { return _Result; }
            private set { _Result = value; }
        }

        public RestoreBackupResultParameter(MBImportResult result)
        {
            Result = result;
        }
    }
}
