using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ElvoTor.Tests.Database
{
    [Collection("ServiceLocator")]
    public class DatabaseSchemaTests
    {
        [Fact]
        public void TheUpdatesMakeTheDatabaseFromNothingInNumberOrder()
        {
            var errors = DatabaseSchema.Built.Errors;
            Assert.True(errors.Count == 0, errors.Count + " errors:\n" + string.Join("\n", errors));
        }

        [Fact]
        public void EveryProcedureNameIsOneSchemaAndOneProcedureThatTheUpdatesMake()
        {
            var wrong = new List<string>();
            foreach (var (owner, name) in DatabaseSchema.ProgramProcedureNames())
            {
                if (name.Any(char.IsWhiteSpace)) continue; // an update's SQL script, not a name
                var parts = DatabaseSchema.SplitName(name);
                if (parts.Length != 2 || parts.Any(string.IsNullOrEmpty))
                    wrong.Add(owner + " = " + name + ": not schema.procedure");
                else if (!DatabaseSchema.Built.Procedures.ContainsKey(parts[0] + "." + parts[1]))
                    wrong.Add(owner + " = " + name + ": no update makes it");
            }
            Assert.True(wrong.Count == 0, wrong.Count + " names:\n" + string.Join("\n", wrong));
        }
    }
}
