using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace ElvoTor.Tests.Database
{
    // The database that the built DB updates make from nothing: each update's Execute runs in number
    // order against a connection that parses every SQL text it is given and keeps the schemas, tables
    // (with their columns) and procedures (with their parameters) it makes. What could not run on a
    // real server is kept in Errors, each naming its update.
    internal sealed class DatabaseSchema
    {
        internal sealed class Table
        {
            public readonly HashSet<string> Columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public bool AnyColumn; // a view or a table whose columns can't be told
            public readonly Dictionary<string, string> Defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); // column: its default constraint's name ("" unnamed)
            public readonly List<string> PrimaryKey = new List<string>();
            public string PrimaryKeyName; // its constraint's name
            public readonly HashSet<string> NotNull = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        internal sealed class Procedure
        {
            public readonly List<ProcedureParameter> Parameters = new List<ProcedureParameter>();
            public ProcedureStatementBody Body;
            public string Update;
            public readonly List<string> Unkeyed = new List<string>(); // its filters on part of a table's key: a call for one row changes or reads many
        }

        private static readonly Lazy<DatabaseSchema> built = new Lazy<DatabaseSchema>(Build);
        public static DatabaseSchema Built => built.Value;

        public readonly HashSet<string> Schemas = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "dbo" };
        public readonly Dictionary<string, Table> Tables = new Dictionary<string, Table>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, Procedure> Procedures = new Dictionary<string, Procedure>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> Errors = new List<string>();
        private string update = "infrastructure";
        private Procedure checking; // the procedure read at the end
        private string home; // the schema of the procedure whose body is read, where its unqualified names are looked up first

        private static DatabaseSchema Build()
        {
            var schema = new DatabaseSchema();
            schema.Run(DBUpdateConstants.Queries.CreateDBUpdateTables);
            schema.Run(DBUpdateConstants.Queries.CreateStoredProceduresDBUpdate);

            Type[] types;
            try { types = typeof(DBUpdateBase).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; } // Mono lacks the WPF types
            var updates = types.Where(t => t != null && t.BaseType == typeof(DBUpdateBase))
                .Select(t => new { Type = t, t.GetCustomAttribute<DBUpdateInformationAttribute>().ID }).OrderBy(u => u.ID);

            using (var services = new Registered())
            {
                var connection = schema.Connection();
                var database = services.Fake<IDatabaseManager>();
                database.On["GenerateDatabaseConnection"] = args => connection;
                var applied = new HashSet<int>();
                database.On["IsDBUpdateApplied"] = args => applied.Contains((int)args[0]);
                string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
                services.Fake<ILocationManager>().Answer = call => folder; // no template files to load
                foreach (var u in updates)
                {
                    schema.update = "update " + u.ID;
                    try { ((DBUpdateBase)Activator.CreateInstance(u.Type)).Execute(connection); applied.Add(u.ID); }
                    catch (FileNotFoundException e) when (e.FileName.StartsWith("PresentationFramework")) { } // Mono has no WPF (the RTF templates)
                    catch (Exception e) { schema.Errors.Add(schema.update + " throws " + (e.InnerException ?? e).Message); }
                }
            }

            // A procedure is checked again as the program runs it: those it calls by name. SQL Server
            // creates the others over tables that no update makes, and they fail only when run.
            var called = new HashSet<string>(ProgramProcedureNames().Select(n => n.Name).Where(n => !n.Any(char.IsWhiteSpace))
                .Select(n => SplitName(n)).Where(p => p.Length == 2).Select(Key), StringComparer.OrdinalIgnoreCase);
            foreach (var procedure in schema.Procedures.Where(p => called.Contains(p.Key)))
            {
                schema.update = procedure.Value.Update + ", procedure " + procedure.Key;
                schema.checking = procedure.Value;
                schema.CheckBody(procedure.Value.Body, false, false);
            }
            return schema;
        }

        // Each stored procedure name the program's name classes build, with the class and property that build it.
        public static IEnumerable<(string Owner, string Name)> ProgramProcedureNames()
        {
            foreach (var group in typeof(StoredProcedureNames).GetProperties(BindingFlags.Public | BindingFlags.Static).Select(p => p.GetValue(null)))
            {
                var owners = new List<object> { group };
                owners.AddRange(group.GetType().GetProperties().Where(p => p.PropertyType.Name.EndsWith("StoredProcedureNames")).Select(p => p.GetValue(group)));
                foreach (var owner in owners)
                    foreach (var property in owner.GetType().GetProperties().Where(p => p.PropertyType == typeof(string)))
                        yield return (owner.GetType().Name + "." + property.Name, (string)property.GetValue(owner));
            }
        }

        // A connection whose queries and commands run against this model.
        private IDatabaseConnection Connection()
        {
            var rows = new Fake<IDatabaseRows>();
            rows.On["GetFieldIndex"] = args => -1;
            var connection = new Fake<IDatabaseConnection>();
            connection.On["ExistsTable"] = args => Tables.ContainsKey(Key(((string)args[0]).Split('.').Select(p => p.Trim('[', ']')).ToArray()));
            connection.On["CreateQuery"] = args =>
            {
                var query = new Fake<IDatabaseQuery>();
                query.Answer = call => call.MethodName == "AddParameter" ? query.Object : null;
                query.On["Execute"] = a => { Run((string)args[0]); return 0; };
                query.On["ExecuteQuery"] = a => { Run((string)args[0]); return rows.Object; };
                return query.Object;
            };
            connection.On["CreateCommand"] = args =>
            {
                var command = new Fake<IDatabaseCommand>();
                command.Answer = call =>
                {
                    if (call.MethodName.StartsWith("Add")) return command.Object;
                    if (call.MethodName.StartsWith("Execute")) RunProcedure(Key(SplitName((string)args[0])), false);
                    return call.MethodName == "ExecuteQuery" ? rows.Object : null;
                };
                return command.Object;
            };
            return connection.Object;
        }

        public static string[] SplitName(string name)
        {
            var parts = new List<string>();
            string part = "";
            bool quoted = false;
            foreach (char c in name)
            {
                if (c == '[') quoted = true;
                else if (c == ']') quoted = false;
                else if (c == '.' && !quoted) { parts.Add(part); part = ""; }
                else part += c;
            }
            parts.Add(part);
            return parts.ToArray();
        }

        private static string Key(params string[] parts) =>
            parts.Length == 1 ? "dbo." + parts[0] : (parts[parts.Length - 2] == "" ? "dbo" : parts[parts.Length - 2]) + "." + parts[parts.Length - 1];

        private static string Key(SchemaObjectName name) => (name.SchemaIdentifier?.Value ?? "dbo") + "." + name.BaseIdentifier.Value;

        // A name as a procedure's body reads it: unqualified, first in the procedure's own schema, then in dbo.
        private string Resolve(SchemaObjectName name) =>
            name.SchemaIdentifier == null && home != null && (Tables.ContainsKey(home + "." + name.BaseIdentifier.Value) || Procedures.ContainsKey(home + "." + name.BaseIdentifier.Value))
                ? home + "." + name.BaseIdentifier.Value : Key(name);

        private static bool IsSystem(SchemaObjectName name) =>
            name.BaseIdentifier.Value.StartsWith("#") || name.DatabaseIdentifier != null
            || string.Equals(name.SchemaIdentifier?.Value, "sys", StringComparison.OrdinalIgnoreCase)
            || string.Equals(name.SchemaIdentifier?.Value, "INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)
            || (name.SchemaIdentifier == null && name.BaseIdentifier.Value.StartsWith("sys", StringComparison.OrdinalIgnoreCase));

        public void Run(string text, bool conditional = false)
        {
            if (text.All(char.IsDigit)) return; // a hidden text, which the decoder stand-in does not decode
            var fragment = new TSql160Parser(true).Parse(new StringReader(text), out IList<ParseError> errors);
            if (errors.Count > 0)
            {
                Errors.Add(update + " does not parse (" + errors[0].Message + ", line " + errors[0].Line + "): " + text.Substring(0, Math.Min(80, text.Length)));
                return;
            }
            foreach (var batch in ((TSqlScript)fragment).Batches)
                foreach (var statement in batch.Statements)
                    Apply(statement, conditional);
        }

        private void Fail(bool conditional, string what)
        {
            if (!conditional) Errors.Add(update + " " + what);
        }

        private Table NeedTable(SchemaObjectName name, bool conditional, string verb)
        {
            if (IsSystem(name)) return null;
            if (Tables.TryGetValue(Resolve(name), out Table table)) return table;
            Fail(conditional, verb + " " + Resolve(name) + ", which no earlier update makes");
            return null;
        }

        private void Apply(TSqlStatement statement, bool conditional)
        {
            switch (statement)
            {
                case CreateSchemaStatement s:
                    if (!Schemas.Add(s.Name.Value)) Fail(conditional, "creates schema " + s.Name.Value + " again");
                    break;
                case CreateTableStatement s:
                    if (IsSystem(s.SchemaObjectName)) break;
                    NeedSchema(s.SchemaObjectName, conditional);
                    if (Tables.ContainsKey(Key(s.SchemaObjectName))) Fail(conditional, "creates table " + Key(s.SchemaObjectName) + " again");
                    var table = new Table { AnyColumn = s.Definition == null };
                    foreach (var column in s.Definition?.ColumnDefinitions ?? new List<ColumnDefinition>()) table.Columns.Add(column.ColumnIdentifier.Value);
                    AddConstraints(table, s.Definition);
                    Tables[Key(s.SchemaObjectName)] = table;
                    break;
                case AlterTableAddTableElementStatement s:
                    var added = NeedTable(s.SchemaObjectName, conditional, "alters table");
                    foreach (var column in s.Definition.ColumnDefinitions)
                        if (added != null && !added.Columns.Add(column.ColumnIdentifier.Value) && !added.AnyColumn)
                            Fail(conditional, "adds column " + column.ColumnIdentifier.Value + " that " + Key(s.SchemaObjectName) + " already has");
                    if (added != null) AddConstraints(added, s.Definition);
                    break;
                case AlterTableDropTableElementStatement s:
                    var dropped = NeedTable(s.SchemaObjectName, conditional, "alters table");
                    var kind = TableElementType.Constraint; // DROP a, COLUMN b, c: a is a constraint, b and c columns
                    foreach (var element in s.AlterTableDropTableElements)
                    {
                        if (element.TableElementType != TableElementType.NotSpecified) kind = element.TableElementType;
                        if (dropped == null) continue;
                        if (kind == TableElementType.Constraint && string.Equals(dropped.PrimaryKeyName, element.Name.Value, StringComparison.OrdinalIgnoreCase))
                            dropped.PrimaryKey.Clear();
                        if (kind == TableElementType.Constraint)
                            foreach (var column in dropped.Defaults.Where(d => string.Equals(d.Value, element.Name.Value, StringComparison.OrdinalIgnoreCase)).Select(d => d.Key).ToList()) dropped.Defaults.Remove(column);
                        else if (kind != TableElementType.Column) continue;
                        else if (dropped.Defaults.ContainsKey(element.Name.Value) && dropped.Columns.Contains(element.Name.Value))
                            Fail(conditional, "drops column " + element.Name.Value + " of " + Key(s.SchemaObjectName) + ", which its default constraint depends on");
                        else if (!dropped.Columns.Remove(element.Name.Value) && !dropped.AnyColumn && !element.IsIfExists)
                            Fail(conditional, "drops column " + element.Name.Value + " that " + Key(s.SchemaObjectName) + " does not have");
                    }
                    break;
                case AlterTableAlterColumnStatement s:
                    var altered = NeedTable(s.SchemaObjectName, conditional, "alters table");
                    if (altered != null && !altered.AnyColumn && !altered.Columns.Contains(s.ColumnIdentifier.Value))
                        Fail(conditional, "alters column " + s.ColumnIdentifier.Value + " that " + Key(s.SchemaObjectName) + " does not have");
                    if (altered != null && s.AlterTableAlterColumnOption == AlterTableAlterColumnOption.NotNull) altered.NotNull.Add(s.ColumnIdentifier.Value);
                    else if (altered != null && s.DataType != null) altered.NotNull.Remove(s.ColumnIdentifier.Value);
                    break;
                case AlterTableStatement s:
                    NeedTable(s.SchemaObjectName, conditional, "alters table");
                    break;
                case DropTableStatement s:
                    foreach (var name in s.Objects)
                        if (!Tables.Remove(Key(name)) && !s.IsIfExists && !IsSystem(name)) Fail(conditional, "drops table " + Key(name) + ", which no earlier update makes");
                    break;
                case ViewStatementBody s:
                    NeedSchema(s.SchemaObjectName, conditional);
                    if (s is CreateViewStatement && Tables.ContainsKey(Key(s.SchemaObjectName))) Fail(conditional, "creates view " + Key(s.SchemaObjectName) + " again");
                    if (s is AlterViewStatement && !Tables.ContainsKey(Key(s.SchemaObjectName))) Fail(conditional, "alters view " + Key(s.SchemaObjectName) + ", which no earlier update makes");
                    Tables[Key(s.SchemaObjectName)] = new Table { AnyColumn = true };
                    CheckReferences(s.SelectStatement, conditional);
                    break;
                case DropViewStatement s:
                    foreach (var name in s.Objects)
                        if (!Tables.Remove(Key(name)) && !s.IsIfExists) Fail(conditional, "drops view " + Key(name) + ", which no earlier update makes");
                    break;
                case ProcedureStatementBody s:
                    var procedureName = s.ProcedureReference.Name;
                    NeedSchema(procedureName, conditional);
                    bool exists = Procedures.ContainsKey(Key(procedureName));
                    if (s is CreateProcedureStatement && exists) Fail(conditional, "creates procedure " + Key(procedureName) + " again");
                    if (s is AlterProcedureStatement && !exists) Fail(conditional, "alters procedure " + Key(procedureName) + ", which no earlier update makes");
                    var procedure = new Procedure { Body = s, Update = update };
                    procedure.Parameters.AddRange(s.Parameters);
                    Procedures[Key(procedureName)] = procedure;
                    CheckBody(s, conditional, true);
                    break;
                case DropProcedureStatement s:
                    foreach (var name in s.Objects)
                        if (!Procedures.Remove(Key(name)) && !s.IsIfExists) Fail(conditional, "drops procedure " + Key(name) + ", which no earlier update makes");
                    break;
                case CreateIndexStatement s:
                    NeedTable(s.OnName, conditional, "indexes");
                    break;
                case ExecuteStatement s:
                    Execute(s.ExecuteSpecification, conditional);
                    break;
                case IfStatement s:
                    Apply(s.ThenStatement, true);
                    if (s.ElseStatement != null) Apply(s.ElseStatement, true);
                    break;
                case BeginEndBlockStatement s:
                    foreach (var inner in s.StatementList.Statements) Apply(inner, conditional);
                    break;
                case TryCatchStatement s:
                    foreach (var inner in s.TryStatements.Statements) Apply(inner, conditional);
                    break;
                case WhileStatement s:
                    Apply(s.Statement, true);
                    break;
                case StatementWithCtesAndXmlNamespaces s:
                    CheckReferences(s, conditional);
                    break;
            }
        }

        private static void AddConstraints(Table table, TableDefinition definition)
        {
            foreach (var column in definition?.ColumnDefinitions ?? new List<ColumnDefinition>())
            {
                if (column.DefaultConstraint != null) table.Defaults[column.ColumnIdentifier.Value] = column.DefaultConstraint.ConstraintIdentifier?.Value ?? "";
                if (column.Constraints.OfType<NullableConstraintDefinition>().Any(c => !c.Nullable)) table.NotNull.Add(column.ColumnIdentifier.Value);
            }
            foreach (var constraint in definition?.TableConstraints.OfType<DefaultConstraintDefinition>() ?? Enumerable.Empty<DefaultConstraintDefinition>())
                table.Defaults[constraint.Column.Value] = constraint.ConstraintIdentifier?.Value ?? "";
            foreach (var key in definition?.TableConstraints.OfType<UniqueConstraintDefinition>().Where(c => c.IsPrimaryKey) ?? Enumerable.Empty<UniqueConstraintDefinition>())
            {
                table.PrimaryKey.AddRange(key.Columns.Select(c => c.Column.MultiPartIdentifier.Identifiers.Last().Value));
                table.PrimaryKeyName = key.ConstraintIdentifier?.Value;
            }
        }

        // A procedure's body, read in its own schema: when it is created, the columns of the tables
        // that exist then (a missing table is resolved when it runs); at the end, as the program runs it.
        private void CheckBody(ProcedureStatementBody body, bool conditional, bool created)
        {
            if (body.StatementList == null) return;
            string outer = home;
            home = body.ProcedureReference.Name.SchemaIdentifier?.Value ?? "dbo";
            CheckReferences(body.StatementList, conditional, created);
            home = outer;
        }

        private void NeedSchema(SchemaObjectName name, bool conditional)
        {
            if (name.SchemaIdentifier != null && !Schemas.Contains(name.SchemaIdentifier.Value))
                Fail(conditional, "makes " + Key(name) + " in schema " + name.SchemaIdentifier.Value + ", which no earlier update makes");
        }

        private void Execute(ExecuteSpecification specification, bool conditional)
        {
            if (specification.ExecutableEntity is ExecutableStringList dynamic)
            {
                if (dynamic.Strings.All(s => s is StringLiteral)) Run(string.Concat(dynamic.Strings.Cast<StringLiteral>().Select(s => s.Value)), conditional);
                return;
            }
            var reference = ((ExecutableProcedureReference)specification.ExecutableEntity).ProcedureReference?.ProcedureReference?.Name;
            if (reference == null) return;
            var values = ((ExecutableProcedureReference)specification.ExecutableEntity).Parameters.Select(p => (p.ParameterValue as StringLiteral)?.Value).ToList();
            string name = reference.BaseIdentifier.Value;
            if (string.Equals(name, "sp_executesql", StringComparison.OrdinalIgnoreCase) && values.Count > 0 && values[0] != null)
                Run(values[0], conditional);
            else if (string.Equals(name, "sp_rename", StringComparison.OrdinalIgnoreCase) && values.Count >= 2 && values[0] != null)
                Rename(SplitName(values[0]), values[1], values.Count > 2 ? values[2] : null, conditional);
            else if (!name.StartsWith("sp_", StringComparison.OrdinalIgnoreCase) && !IsSystem(reference))
                RunProcedure(Resolve(reference), conditional);
        }

        // A procedure run by an update does its work then: the tables, columns and procedures its
        // body makes are there for the updates after it.
        private void RunProcedure(string procedureKey, bool conditional)
        {
            if (!Procedures.TryGetValue(procedureKey, out Procedure procedure))
                Fail(conditional, "executes " + procedureKey + ", which no earlier update makes");
            else if (running.Add(procedureKey))
            {
                string outer = home;
                home = procedureKey.Split('.')[0];
                foreach (var statement in procedure.Body.StatementList?.Statements ?? new List<TSqlStatement>()) Apply(statement, conditional);
                home = outer;
                running.Remove(procedureKey);
            }
        }

        private readonly HashSet<string> running = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private void Rename(string[] parts, string newName, string kind, bool conditional)
        {
            if (string.Equals(kind, "COLUMN", StringComparison.OrdinalIgnoreCase))
            {
                string tableKey = Key(parts.Take(parts.Length - 1).ToArray());
                if (!Tables.TryGetValue(tableKey, out Table table)) { Fail(conditional, "renames a column of " + tableKey + ", which no earlier update makes"); return; }
                if (!table.Columns.Remove(parts[parts.Length - 1]) && !table.AnyColumn) Fail(conditional, "renames column " + parts[parts.Length - 1] + " that " + tableKey + " does not have");
                table.Columns.Add(newName);
                if (table.Defaults.TryGetValue(parts[parts.Length - 1], out string constraint)) { table.Defaults.Remove(parts[parts.Length - 1]); table.Defaults[newName] = constraint; }
            }
            else if (kind == null || string.Equals(kind, "OBJECT", StringComparison.OrdinalIgnoreCase))
            {
                string oldKey = Key(parts), newKey = Key(parts.Length > 1 ? parts[parts.Length - 2] : "dbo", newName);
                if (Tables.TryGetValue(oldKey, out Table table)) { Tables.Remove(oldKey); Tables[newKey] = table; }
                else if (Procedures.TryGetValue(oldKey, out Procedure procedure)) { Procedures.Remove(oldKey); Procedures[newKey] = procedure; }
                else Fail(conditional, "renames " + oldKey + ", which no earlier update makes");
            }
        }

        // Tables read or written, and procedures executed, by a statement: each must exist (now, or at
        // the end for a procedure's body), with the columns an INSERT or UPDATE writes, and those a
        // query, UPDATE or DELETE on one table reads. A procedure being created (created) needs only
        // the columns of the tables that exist then.
        private void CheckReferences(TSqlFragment fragment, bool conditional, bool created = false)
        {
            var visitor = new ReferenceVisitor();
            fragment.Accept(visitor);
            if (!created)
            {
                foreach (var reference in visitor.Tables)
                {
                    var name = reference.SchemaObject;
                    if (name.SchemaIdentifier == null && (visitor.Aliases.Contains(name.BaseIdentifier.Value) || visitor.Ctes.Contains(name.BaseIdentifier.Value))) continue;
                    NeedTable(name, conditional, "reads or writes table");
                }
                foreach (var executed in visitor.Executed)
                    if (!executed.BaseIdentifier.Value.StartsWith("sp_", StringComparison.OrdinalIgnoreCase) && !IsSystem(executed) && !Procedures.ContainsKey(Resolve(executed)))
                        Fail(conditional, "executes " + Resolve(executed) + ", which no update makes");
            }
            foreach (var (target, columns) in visitor.Writes)
            {
                if (target.SchemaIdentifier == null && visitor.Aliases.Contains(target.BaseIdentifier.Value)) continue;
                if (IsSystem(target) || !Tables.TryGetValue(Resolve(target), out Table table) || table.AnyColumn) continue;
                foreach (var column in columns.Where(c => !table.Columns.Contains(c)))
                    Fail(conditional, "writes column " + column + " that " + Resolve(target) + " does not have");
            }
            // The columns a query, UPDATE or DELETE on one table reads.
            var reads = visitor.Queries.Where(q => q.FromClause?.TableReferences.Count == 1 && q.FromClause.TableReferences[0] is NamedTableReference)
                .Select(q => ((NamedTableReference)q.FromClause.TableReferences[0], q.SelectElements.Cast<TSqlFragment>().Concat(new TSqlFragment[] { q.WhereClause, q.GroupByClause }), q.WhereClause))
                .Concat(visitor.Filters);
            foreach (var (source, parts, where) in reads)
            {
                if (IsSystem(source.SchemaObject) || (source.SchemaObject.SchemaIdentifier == null && visitor.Aliases.Contains(source.SchemaObject.BaseIdentifier.Value))) continue;
                if (!Tables.TryGetValue(Resolve(source.SchemaObject), out Table table) || table.AnyColumn) continue;
                var read = new ColumnVisitor();
                foreach (var part in parts) part?.Accept(read);
                foreach (var identifiers in read.Columns)
                {
                    string qualifier = identifiers.Count > 1 ? identifiers[identifiers.Count - 2].Value : null;
                    if (qualifier != null && !string.Equals(qualifier, source.Alias?.Value ?? source.SchemaObject.BaseIdentifier.Value, StringComparison.OrdinalIgnoreCase)) continue;
                    if (!table.Columns.Contains(identifiers.Last().Value))
                        Fail(conditional, "reads column " + identifiers.Last().Value + " that " + Resolve(source.SchemaObject) + " does not have");
                }
                // A filter on a column of the primary key finds one row only with the key's columns before it (the system of a user).
                var filter = new ColumnVisitor();
                where?.Accept(filter);
                var named = table.PrimaryKey.Select(k => filter.Columns.Any(c => string.Equals(c.Last().Value, k, StringComparison.OrdinalIgnoreCase))).ToList();
                if (!created && checking != null && named.Skip(named.IndexOf(false) + 1).Contains(true) && named.Contains(false))
                    checking.Unkeyed.Add("filters " + Resolve(source.SchemaObject) + " on " + string.Join(", ", table.PrimaryKey.Where((k, i) => named[i])) + " without the rest of its key (" + string.Join(", ", table.PrimaryKey) + ")");
            }
        }

        // The columns named in a query's own scope, not in its subqueries.
        private sealed class ColumnVisitor : TSqlFragmentVisitor
        {
            public readonly List<IList<Identifier>> Columns = new List<IList<Identifier>>();
            public override void ExplicitVisit(ScalarSubquery node) { }
            public override void Visit(ColumnReferenceExpression node)
            {
                if (node.ColumnType == ColumnType.Regular && node.MultiPartIdentifier != null) Columns.Add(node.MultiPartIdentifier.Identifiers);
            }
        }

        // The columns a procedure's SELECTs return (null: any column, through a view or an unknown table).
        public HashSet<string> Returned(Procedure procedure)
        {
            var visitor = new ReferenceVisitor();
            procedure.Body.Accept(visitor);
            var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var query in visitor.Selects)
            {
                foreach (var element in query.SelectElements)
                {
                    if (element is SelectScalarExpression scalar)
                    {
                        string name = scalar.ColumnName?.Value ?? (scalar.Expression as ColumnReferenceExpression)?.MultiPartIdentifier?.Identifiers.Last().Value;
                        if (name != null) columns.Add(name);
                    }
                    else if (element is SelectStarExpression star)
                    {
                        var sources = new ReferenceVisitor();
                        query.FromClause?.Accept(sources);
                        foreach (var source in sources.Tables)
                        {
                            if (star.Qualifier != null && !string.Equals(star.Qualifier.Identifiers.Last().Value, source.Alias?.Value ?? source.SchemaObject.BaseIdentifier.Value, StringComparison.OrdinalIgnoreCase)) continue;
                            if (!Tables.TryGetValue(Key(source.SchemaObject), out Table table) || table.AnyColumn) return null;
                            columns.UnionWith(table.Columns);
                        }
                    }
                }
            }
            return columns;
        }

        private sealed class ReferenceVisitor : TSqlFragmentVisitor
        {
            public readonly List<NamedTableReference> Tables = new List<NamedTableReference>();
            public readonly HashSet<string> Aliases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly HashSet<string> Ctes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly List<(SchemaObjectName, IEnumerable<string>)> Writes = new List<(SchemaObjectName, IEnumerable<string>)>();
            public readonly List<SchemaObjectName> Executed = new List<SchemaObjectName>();
            public readonly List<QuerySpecification> Selects = new List<QuerySpecification>();
            public readonly List<QuerySpecification> Queries = new List<QuerySpecification>();
            public readonly List<(NamedTableReference, IEnumerable<TSqlFragment>, WhereClause)> Filters = new List<(NamedTableReference, IEnumerable<TSqlFragment>, WhereClause)>();

            public override void Visit(QuerySpecification node) => Queries.Add(node);

            public override void Visit(NamedTableReference node) => Tables.Add(node);
            public override void Visit(TableReferenceWithAlias node) { if (node.Alias != null) Aliases.Add(node.Alias.Value); }
            public override void Visit(CommonTableExpression node) => Ctes.Add(node.ExpressionName.Value);
            public override void Visit(ExecutableProcedureReference node) { if (node.ProcedureReference?.ProcedureReference?.Name != null) Executed.Add(node.ProcedureReference.ProcedureReference.Name); }

            public override void Visit(SelectStatement node)
            {
                if (node.Into == null && node.QueryExpression is QuerySpecification query && !query.SelectElements.OfType<SelectSetVariable>().Any()) Selects.Add(query);
            }

            public override void Visit(InsertSpecification node)
            {
                if (node.Target is NamedTableReference target)
                    Writes.Add((target.SchemaObject, node.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList()));
            }

            public override void Visit(UpdateSpecification node)
            {
                if (node.Target is NamedTableReference target)
                    Writes.Add((target.SchemaObject, node.SetClauses.OfType<AssignmentSetClause>().Where(c => c.Column != null)
                        .Select(c => c.Column.MultiPartIdentifier.Identifiers.Last().Value).ToList()));
                if (node.Target is NamedTableReference filtered && node.FromClause == null) Filters.Add((filtered, new TSqlFragment[] { node.WhereClause }, node.WhereClause));
            }

            public override void Visit(DeleteSpecification node)
            {
                if (node.Target is NamedTableReference target && node.FromClause == null) Filters.Add((target, new TSqlFragment[] { node.WhereClause }, node.WhereClause));
            }
        }
    }
}
