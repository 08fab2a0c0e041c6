using ElvoTor.Managers.Database.Types;
using System;

namespace ElvoTor.Managers.Database.Interfaces
{
    /// <summary>
    /// Text-query counterpart of IDatabaseCommand: AddParameter chains by returning the query,
    /// ExecuteQuery returns rows, optionally with a field indexer, and Execute returns an int.
    /// </summary>
    public interface IDatabaseQuery : IDisposable
    {
        IDatabaseQuery AddParameter(string parameterName, DatabaseParameterFieldType parameterFieldType, int parameterSize, Object parameterValue);
        IDatabaseQuery AddParameter(string parameterName, DatabaseParameterFieldType parameterFieldType, Object parameterValue);

        IDatabaseRows ExecuteQuery();
        IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer);

        int Execute();
    }
}
