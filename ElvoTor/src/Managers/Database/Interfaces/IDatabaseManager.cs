using ElvoTor.Managers.Base;
using ElvoTor.Managers.Database.DataModel;
using System;
using System.Transactions;

namespace ElvoTor.Managers.Database.Interfaces
{
    /// <summary>
    /// Central database service: it creates connections, optionally already open, creates
    /// transaction scopes in plain or async form, holds the connection settings, checks for and
    /// creates the server, database and tables, and toggles indexes. It also records which DB
    /// updates have run; one IsDBUpdateApplied overload and SaveDBUpdatedApplied take a caller's
    /// connection, while TestConnection checks separately supplied connection information.
    /// </summary>
    public interface IDatabaseManager : IManagerBase, IDisposable
    {
        IDatabaseConnection GenerateDatabaseConnection(bool openConnection);

        TransactionScope GenerateTransactionScope();
        TransactionScope GenerateAsyncTransactionScope();

        DatabaseConnectionInformation DatabaseConnectionInformation { get; set; }
        
        bool ExistsServer();
        bool ExistsDatabase();
        void CreateDatabase();
        bool ExistsTable(string tableName);
        void DisableIndex(String indexName, String tableName);
        void EnableIndex(String indexName, String tableName);

        void GenerateDBUpdatesInfrastructure();
        
        int GetHighestDBUpdateApplied();
        bool IsDBUpdateApplied(int id, IDatabaseConnection connection);
        bool IsDBUpdateApplied(int id);
        void SaveDBUpdatedApplied(IDatabaseConnection connection, int idDBUpdate, string dbUpdateDescription);

        bool TestConnection(DatabaseConnectionInformation dbConnectionInfo);
    }
}
