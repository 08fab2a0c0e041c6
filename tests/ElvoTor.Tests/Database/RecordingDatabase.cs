using System;
using System.Collections.Generic;
using System.Linq;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Tests.Database
{
    // The program's database manager, replaced while it lives by one whose connections record each
    // stored procedure call (name, parameters, the columns its field indexer asks for) and answer with
    // no rows (a command, with one row affected); Mismatches tells each call that the procedure the DB updates made would refuse.
    internal sealed class RecordingDatabase : IDisposable
    {
        private sealed class Call
        {
            public string Name;
            public readonly List<(string Name, bool Output)> Parameters = new List<(string, bool)>();
            public readonly List<string> Columns = new List<string>();
        }

        private readonly Registered services = new Registered();
        private readonly List<Call> calls = new List<Call>();

        public RecordingDatabase()
        {
            var connection = new Fake<IDatabaseConnection>();
            connection.On["CreateCommand"] = args =>
            {
                var call = new Call { Name = (string)args[0] };
                calls.Add(call);
                var command = new Fake<IDatabaseCommand>();
                command.Answer = message =>
                {
                    if (message.MethodName == "AddParameter" || message.MethodName == "AddOutputParameter")
                        call.Parameters.Add(((string)message.Args[0], message.MethodName == "AddOutputParameter"));
                    if (message.MethodName.StartsWith("Add")) return command.Object;
                    if (message.MethodName == "GetParameter") return new Fake<IDatabaseParameter>().Object;
                    if (message.MethodName == "Execute") return 1; // one row affected
                    if (message.MethodName != "ExecuteQuery") return null;
                    var rows = new Fake<IDatabaseRows>();
                    rows.On["GetFieldIndex"] = a => { call.Columns.Add((string)a[0]); return call.Columns.Count - 1; };
                    if (message.ArgCount == 1 && message.Args[0] is IDatabaseFieldIndexer indexer) indexer.GenerateFieldIndexes(rows.Object);
                    return rows.Object;
                };
                return command.Object;
            };
            var database = services.Fake<IDatabaseManager>();
            database.On["GenerateDatabaseConnection"] = args => connection.Object;
        }

        public IEnumerable<string> Called => calls.Select(c => c.Name);

        public List<string> Mismatches()
        {
            var schema = DatabaseSchema.Built;
            var mismatches = new List<string>();
            foreach (var call in calls)
            {
                var parts = DatabaseSchema.SplitName(call.Name);
                if (parts.Length != 2 || !schema.Procedures.TryGetValue(parts[0] + "." + parts[1], out var procedure))
                {
                    mismatches.Add(call.Name + ": no update makes it");
                    continue;
                }
                var declared = procedure.Parameters.ToDictionary(p => p.VariableName.Value.TrimStart('@'), StringComparer.OrdinalIgnoreCase);
                foreach (var (name, output) in call.Parameters)
                {
                    if (!declared.TryGetValue(name.TrimStart('@'), out var parameter)) mismatches.Add(call.Name + ": takes no parameter " + name);
                    else if (output && parameter.Modifier != Microsoft.SqlServer.TransactSql.ScriptDom.ParameterModifier.Output) mismatches.Add(call.Name + ": " + name + " is no OUTPUT parameter");
                }
                foreach (var parameter in declared.Where(p => p.Value.Value == null && !call.Parameters.Any(c => string.Equals(c.Name.TrimStart('@'), p.Key, StringComparison.OrdinalIgnoreCase))))
                    mismatches.Add(call.Name + ": parameter " + parameter.Key + " is not passed");
                var returned = schema.Returned(procedure);
                foreach (var column in call.Columns.Where(c => returned != null && !returned.Contains(c)))
                    mismatches.Add(call.Name + ": returns no column " + column);
            }
            return mismatches;
        }

        public void Dispose() => services.Dispose();
    }
}
