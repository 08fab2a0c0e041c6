/*
 * Carries the four record counts from a person import as one parameter object. Each count is set
 * by the constructor, and the internal setters let code in the same assembly change it later.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cards
{
    public class ImportPersonsResultParameter : ParameterBase
    {
        public ImportPersonsResultParameter(int skippedRecords, int invalidRecords, int createdRecords, int updatedRecords)
        {
            SkippedRecords = skippedRecords;
            InvalidRecords = invalidRecords;
            CreatedRecords = createdRecords;
            UpdatedRecords = updatedRecords;
        }

        public int SkippedRecords { get; internal set; }
        public int InvalidRecords { get; internal set; }
        public int CreatedRecords { get; internal set; }
        public int UpdatedRecords { get; internal set; }
    }
}
