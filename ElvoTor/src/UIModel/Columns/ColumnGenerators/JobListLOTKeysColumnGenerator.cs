namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Column set for the job list of LOT keys: the same key job columns as the dynamic keys.
    /// </summary>
    public class JobListLOTKeysColumnGenerator : JobListDynamicKeysColumnGenerator
    {
    }
}
