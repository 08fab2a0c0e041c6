/*
 * Document kinds in backwards storage, ELS, A2B or XML, with None as zero.
 */
namespace ElvoTor.Managers.BackwardsStorage.Types
{
    public enum BackwardsStorageDocumentType
    {
        None,
        ELS,
        A2B,
        XML
    }
}
