using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using ElvoTor.Managers.Database.SQLServer;
using Xunit;

namespace ElvoTor.Tests.Database
{
    public class DatabaseRowsTests
    {
        // The rows are loaded before the caller gets them, as the queries and commands do, and the
        // reader is then at its end (a reader made without its constructor reads no row); Fetch
        // walks the loaded rows from the first to the last, once each.
        [Fact]
        public void FetchVisitsEveryLoadedRowOnceFromTheFirst()
        {
            var rows = new SQLServerDatabaseRows((SqlDataReader)FormatterServices.GetUninitializedObject(typeof(SqlDataReader)));
            rows.AddRow(new object[] { 1 });
            rows.AddRow(new object[] { 2 });
            var read = new List<int>();
            while (rows.Fetch())
                read.Add(rows.GetInteger(0));
            Assert.Equal(new[] { 1, 2 }, read);
        }
    }
}
