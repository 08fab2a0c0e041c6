using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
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
            foreach (var group in typeof(StoredProcedureNames).GetProperties(BindingFlags.Public | BindingFlags.Static).Select(p => p.GetValue(null)))
            {
                var owners = new List<object> { group };
                owners.AddRange(group.GetType().GetProperties().Where(p => p.PropertyType.Name.EndsWith("StoredProcedureNames")).Select(p => p.GetValue(group)));
                foreach (var owner in owners)
                    foreach (var property in owner.GetType().GetProperties().Where(p => p.PropertyType == typeof(string)))
                    {
                        string name = (string)property.GetValue(owner);
                        if (name.Any(char.IsWhiteSpace)) continue; // an update's SQL script, not a name
                        var parts = DatabaseSchema.SplitName(name);
                        if (parts.Length != 2 || parts.Any(string.IsNullOrEmpty))
                            wrong.Add(owner.GetType().Name + "." + property.Name + " = " + name + ": not schema.procedure");
                        else if (!DatabaseSchema.Built.Procedures.ContainsKey(parts[0] + "." + parts[1]))
                            wrong.Add(owner.GetType().Name + "." + property.Name + " = " + name + ": no update makes it");
                    }
            }
            Assert.True(wrong.Count == 0, wrong.Count + " names:\n" + string.Join("\n", wrong));
        }
    }
}
