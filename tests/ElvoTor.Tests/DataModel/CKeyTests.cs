using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using Xunit;

namespace ElvoTor.Tests.DataModel
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class CKeyTests
    {
        [Fact]
        public void ARenamedCopyOfAProgrammedCKeyIsSavedOnlyByItsUpdateNotByTheRenameOrTheAssignment()
        {
            using (var services = new Registered())
            {
                var cKeys = services.Fake<ICKeysService>();
                // The key's card edits a copy and, on update, assigns it to the key before saving it.
                var key = new CKey { IDSystem = 1, ID = 2, Name = "Master", ProgrammedMode = CLIQAPIProgrammingMode.Functional };
                var copy = key.CloneEntity();

                copy.Name = "Front door";
                copy.Notes = "Kept in the safe";
                key.AssignEntity(copy);

                Assert.Empty(cKeys.Calls);
                Assert.True(CKey.Compare(key, copy));
            }
        }
    }
}
