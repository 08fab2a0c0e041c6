/*
 * Disposable connection that opens and closes, checks tables, and creates named commands or text
 * queries.
 */
using System;

namespace ElvoTor.Managers.Database.Interfaces
{
    public interface IDatabaseConnection : IDisposable
    {
        void Open();
        void Close();

        bool ExistsTable(string tableName);

        IDatabaseCommand CreateCommand(string commandName);
        IDatabaseQuery CreateQuery(string queryText);
    }
}
