/*
 * Generates field indexes from a query's rows and exposes an initialized flag.
 */
namespace ElvoTor.Managers.Database.Interfaces
{
    public interface IDatabaseFieldIndexer
    {        
        bool IsInitialized { get; }
        void GenerateFieldIndexes(IDatabaseRows rows);
    }
}
