using System;
using System.Collections.Generic;
using System.Linq;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Tests.Database
{
    // The program's database manager, replaced while it lives by one whose connections record each
    // stored procedure call (name, parameters, the columns read) and answer with one row of empty
    // fields (a command, with one row affected); Mismatches tells each call that the procedure the DB updates made would refuse,
    // or would run on the rows that share part of the key it is given (a user of every system).
    internal sealed class RecordingDatabase : IDisposable
    {
        private sealed class Recorded
        {
            public string Name;
            public readonly List<(string Name, bool Output)> Parameters = new List<(string, bool)>();
            public readonly List<string> Columns = new List<string>();
        }

        private readonly Registered services = new Registered();
        private readonly List<Recorded> calls = new List<Recorded>();

        public RecordingDatabase()
        {
            var connection = new Fake<IDatabaseConnection>();
            connection.On["CreateCommand"] = args =>
            {
                var call = new Recorded { Name = (string)args[0] };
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
                    bool fetched = false;
                    rows.On["CountRows"] = a => 1;
                    rows.On["HasRows"] = a => a.Length == 0 || (int)a[0] == 1;
                    rows.On["Fetch"] = a => !fetched && (fetched = true);
                    if (message.ArgCount == 1 && message.Args[0] is IDatabaseFieldIndexer indexer) indexer.GenerateFieldIndexes(rows.Object);
                    return rows.Object;
                };
                return command.Object;
            };
            var database = services.Fake<IDatabaseManager>();
            database.On["GenerateDatabaseConnection"] = args => connection.Object;
        }

        public IEnumerable<string> Called => calls.Select(c => c.Name);

        // Reading the recording's empty fields may fail after the call is recorded; only the calls count.
        public static void Call(Action call)
        {
            try { call(); } catch (Exception) { }
        }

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
                // A name behind the hidden-string stand-in is its number: it may be any one declared parameter.
                var hidden = call.Parameters.Where(c => c.Name.TrimStart('@').All(char.IsDigit)).ToList();
                foreach (var (name, output) in call.Parameters.Except(hidden))
                {
                    if (!declared.TryGetValue(name.TrimStart('@'), out var parameter)) mismatches.Add(call.Name + ": takes no parameter " + name);
                    else if (output && parameter.Modifier != Microsoft.SqlServer.TransactSql.ScriptDom.ParameterModifier.Output) mismatches.Add(call.Name + ": " + name + " is no OUTPUT parameter");
                }
                var missing = declared.Where(p => !call.Parameters.Any(c => string.Equals(c.Name.TrimStart('@'), p.Key, StringComparison.OrdinalIgnoreCase))).ToList();
                if (hidden.Count > missing.Count) mismatches.Add(call.Name + ": takes " + missing.Count + " more parameters, not " + hidden.Count);
                foreach (var parameter in missing.Where(p => p.Value.Value == null).Skip(hidden.Count))
                    mismatches.Add(call.Name + ": parameter " + parameter.Key + " is not passed");
                mismatches.AddRange(procedure.Unkeyed.Select(m => call.Name + ": " + m));
                var returned = schema.Returned(procedure);
                foreach (var column in call.Columns.Where(c => returned != null && !returned.Contains(c)))
                    mismatches.Add(call.Name + ": returns no column " + column);
            }
            return mismatches;
        }

        public void Dispose() => services.Dispose();
    }
}
