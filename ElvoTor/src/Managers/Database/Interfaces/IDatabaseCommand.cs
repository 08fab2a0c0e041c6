/*
 * Named database command that is built fluently: each parameter call returns the command, so calls
 * chain before an execute. Execute returns an int, ExecuteValue returns one typed value, and
 * ExecuteQuery returns rows, optionally with a field indexer; output parameters are read back by
 * name through GetParameter.
 */
using ElvoTor.Managers.Database.Types;
using System;

namespace ElvoTor.Managers.Database.Interfaces
{
    public interface IDatabaseCommand : IDisposable
    {        
        IDatabaseCommand AddParameter(string parameterName, DatabaseParameterFieldType parameterFieldType, int parameterSize, Object parameterValue);
        IDatabaseCommand AddParameter(string parameterName, DatabaseParameterFieldType parameterFieldType, Object parameterValue);

        IDatabaseCommand AddOutputParameter(string parameterName, DatabaseParameterFieldType parameterFieldType);
        IDatabaseCommand AddOutputParameter(string parameterName, DatabaseParameterFieldType parameterFieldType, int parameterSize);

        IDatabaseParameter GetParameter(string parameterName);

        int Execute();
        T ExecuteValue<T>();

        IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer);
        IDatabaseRows ExecuteQuery();
    }
}
