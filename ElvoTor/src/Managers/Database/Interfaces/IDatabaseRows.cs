using System;

namespace ElvoTor.Managers.Database.Interfaces
{
    /// <summary>
    /// Disposable cursor over query results: it moves with NextRow, PreviousRow or Fetch, tests for
    /// rows with HasRows or CountRows, and reads each field of the current row by index through
    /// typed getters. AddRow appends a row given as an object array.
    /// </summary>
    public interface IDatabaseRows : IDisposable
    {
        void Close();

        void AddRow(object[] row);

        bool HasRows();
        bool HasRows(int numRows);
        int CountRows();

        bool NextRow();
        bool PreviousRow();

        bool Fetch();

        /// <summary>
        /// The field indexer the query was run with, or null.
        /// </summary>
        IDatabaseFieldIndexer FieldIndexer { get; set; }

        /// <summary>
        /// Turns a column name into the index that the typed getters below expect.
        /// </summary>
        int GetFieldIndex(string fieldName);
        object GetObject(int fieldIndex);
        short GetShort(int fieldIndex);
        int GetInteger(int fieldIndex);
        Int64 GetLong(int fieldIndex);
        double GetDouble(int fieldIndex);
        decimal GetDecimal(int fieldIndex);
        byte GetByte(int fieldIndex);
        string GetString(int fieldIndex);
        bool GetBoolean(int fieldIndex);
        byte[] GetBytes(int fieldIndex);
        DateTime GetDateTime(int fieldIndex);
        TimeSpan GetTimeSpan(int fieldIndex);
        Guid GetGuid(int fieldIndex);
    }
}
