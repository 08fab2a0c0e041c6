using System;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using Xunit;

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
                keyLines.GetKeyLinesBySystem(1);
                keyLines.CreateKeyLine(new KeyLine());
                keyLines.UpdateKeyLine(new KeyLine());
                keyLines.DeleteKeyLinesBySystem(1);
                keyLines.DeleteKeyLine(new KeyLine());

                var keyGroups = new KeyGroupsTransceiver();
                keyGroups.GetKeyGroupsBySystem(1);
                keyGroups.CreateKeyGroup(new KeyGroup());
                keyGroups.UpdateKeyGroup(new KeyGroup());
                keyGroups.DeleteKeyGroupsBySystem(1);

                var mechanicalKeys = new MechanicalKeysTransceiver();
                mechanicalKeys.GetMechanicalKeysBySystem(1);
                mechanicalKeys.CreateMechanicalKey(new MechanicalKey());
                mechanicalKeys.UpdateMechanicalKey(new MechanicalKey());
                mechanicalKeys.DeleteMechanicalKeysBySystem(1);
                mechanicalKeys.HasMechanicalKeysInPossessionByPerson(2, 1);
                mechanicalKeys.DeleteMechanicalKey(new MechanicalKey());

                var electronicKeys = new ElectronicKeysTransceiver();
                electronicKeys.GetElectronicKeysBySystem(1);
                electronicKeys.CreateElectronicKey(new ElectronicKey());
                electronicKeys.UpdateElectronicKey(new ElectronicKey());
                electronicKeys.DeleteElectronicKeysBySystem(1);
                electronicKeys.HasElectronicKeysInPossessionByPerson(2, 1);
                electronicKeys.UpdateRevalidationEnabledDefaultValue(true, new DateTime(2030, 1, 1));

                var cKeys = new CKeysTransceiver();
                cKeys.GetCKeyByCLIQOIdentity(1, 2, 3);
                cKeys.GetCKeyByID(1, 2);
                cKeys.GetCKeysBySystem(1);
                cKeys.CreateCKey(new CKey());
                cKeys.UpdateCKey(new CKey());
                cKeys.DeleteCKeysBySystem(1);
                cKeys.HasCKeysInPossessionByUser(2, 1);

                var cKeyTasks = new CKeyTasksTransceiver();
                cKeyTasks.GetCKeyTasksBySystem(1);
                cKeyTasks.GetCKeyTasksByJob(1, 2);
                cKeyTasks.CreateCKeyTask(new CKeyTask(1, 2, 3));
                cKeyTasks.DeleteCKeyTasksByJob(1, 2);
                cKeyTasks.DeleteCKeyTasksBySystem(1);

                var accesses = new AccessesTransceiver();
                accesses.GetAccessesBySystem(1);
                accesses.CreateAccesses(new Accesses());
                accesses.UpdateAccesses(new Accesses());
                accesses.DeleteAccessesBySystem(1);
                accesses.DeleteAccesses(new Accesses());

                Assert.Equal(38, db.Called.Count());
                Assert.Empty(db.Mismatches());
            }
        }
    }
}
