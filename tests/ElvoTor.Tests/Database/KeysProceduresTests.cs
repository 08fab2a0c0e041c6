using System;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using Xunit;
using static ElvoTor.Tests.Database.RecordingDatabase;

namespace ElvoTor.Tests.Database
{
    [Collection("ServiceLocator")]
    public class KeysProceduresTests
    {
        [Fact]
        public void KeyCKeyTaskAndAccessesCallsPassWhatTheProceduresTake()
        {
            using (var db = new RecordingDatabase())
            {
                var keyLines = new KeyLinesTransceiver();
                Call(() => keyLines.GetKeyLinesBySystem(1));
                Call(() => keyLines.CreateKeyLine(new KeyLine()));
                Call(() => keyLines.UpdateKeyLine(new KeyLine()));
                Call(() => keyLines.DeleteKeyLinesBySystem(1));
                Call(() => keyLines.DeleteKeyLine(new KeyLine()));

                var keyGroups = new KeyGroupsTransceiver();
                Call(() => keyGroups.GetKeyGroupsBySystem(1));
                Call(() => keyGroups.CreateKeyGroup(new KeyGroup()));
                Call(() => keyGroups.UpdateKeyGroup(new KeyGroup()));
                Call(() => keyGroups.DeleteKeyGroupsBySystem(1));

                var mechanicalKeys = new MechanicalKeysTransceiver();
                Call(() => mechanicalKeys.GetMechanicalKeysBySystem(1));
                Call(() => mechanicalKeys.CreateMechanicalKey(new MechanicalKey()));
                Call(() => mechanicalKeys.UpdateMechanicalKey(new MechanicalKey()));
                Call(() => mechanicalKeys.DeleteMechanicalKeysBySystem(1));
                Call(() => mechanicalKeys.HasMechanicalKeysInPossessionByPerson(2, 1));
                Call(() => mechanicalKeys.DeleteMechanicalKey(new MechanicalKey()));

                var electronicKeys = new ElectronicKeysTransceiver();
                Call(() => electronicKeys.GetElectronicKeysBySystem(1));
                Call(() => electronicKeys.CreateElectronicKey(new ElectronicKey()));
                Call(() => electronicKeys.UpdateElectronicKey(new ElectronicKey()));
                Call(() => electronicKeys.DeleteElectronicKeysBySystem(1));
                Call(() => electronicKeys.HasElectronicKeysInPossessionByPerson(2, 1));
                Call(() => electronicKeys.UpdateRevalidationEnabledDefaultValue(true, new DateTime(2030, 1, 1)));

                var cKeys = new CKeysTransceiver();
                Call(() => cKeys.GetCKeyByCLIQOIdentity(1, 2, 3));
                Call(() => cKeys.GetCKeyByID(1, 2));
                Call(() => cKeys.GetCKeysBySystem(1));
                Call(() => cKeys.CreateCKey(new CKey()));
                Call(() => cKeys.UpdateCKey(new CKey()));
                Call(() => cKeys.DeleteCKeysBySystem(1));
                Call(() => cKeys.HasCKeysInPossessionByUser(2, 1));

                var cKeyTasks = new CKeyTasksTransceiver();
                Call(() => cKeyTasks.GetCKeyTasksBySystem(1));
                Call(() => cKeyTasks.GetCKeyTasksByJob(1, 2));
                Call(() => cKeyTasks.CreateCKeyTask(new CKeyTask(1, 2, 3)));
                Call(() => cKeyTasks.DeleteCKeyTasksByJob(1, 2));
                Call(() => cKeyTasks.DeleteCKeyTasksBySystem(1));

                var accesses = new AccessesTransceiver();
                Call(() => accesses.GetAccessesBySystem(1));
                Call(() => accesses.CreateAccesses(new Accesses()));
                Call(() => accesses.UpdateAccesses(new Accesses()));
                Call(() => accesses.DeleteAccessesBySystem(1));
                Call(() => accesses.DeleteAccesses(new Accesses()));

                Assert.Equal(38, db.Called.Count());
                Assert.Empty(db.Mismatches());
            }
        }
    }
}
