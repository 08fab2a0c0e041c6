using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.FileFormats.Backup.DataParts.Sections;
using ElvoTor.FileFormats.Backup;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Tests.CLIQ;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.Users;
using Xunit;

namespace ElvoTor.Tests.Jobs.Data
{
    // Collecting the data needs the database; the file itself is written by the context's own
    // writer, which the full and system backups both end in. A new configuration section takes its
    // backup folder from the location manager.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class BackupFileTests : IDisposable
    {
        private readonly Folders folders = new Folders();
        private readonly Registered registered;
        public BackupFileTests() { registered = new Registered().Add<ILocationManager>(folders).Add<ILogManager>(new NoLog()); }
        public void Dispose() { registered.Dispose(); }

        private string Save(string name, byte[] content)
        {
            string path = Path.Combine(folders.Path, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        private static byte[] Write(MBContext context, ManagerBackupType type, string password)
        {
            context.BackupType = type;
            var stream = new MemoryTributary();
            typeof(MBContext).GetMethod("WriteContent", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(context, new object[] { stream, password == null ? null : new ProtectedString(password) });
            return stream.ToArray();
        }

        private static MBContext Backup(string systemNumber)
        {
            var context = new MBContext();
            context.Header.MKS = systemNumber;
            context.Data.Systems.Systems.Add(new MBSectionSystem { SystemNumber = systemNumber });
            return context;
        }

        [Fact]
        public void APasswordedFullBackupIsReadBackOnlyWithItsPassword()
        {
            byte[] file = Write(Backup("MKS42"), ManagerBackupType.Full, "s3cret");

            var restore = new MBContext();
            Assert.Equal(ManagerBackupType.Full, restore.GetFileTypeFromHeader(new MemoryStream(file)));
            restore.GetRestoreFullBackupContent(new MemoryStream(file), new ProtectedString("s3cret"));
            Assert.Equal("MKS42", Assert.Single(restore.Data.Systems.Systems).SystemNumber);
            Assert.Empty(restore.PersonPhotos);

            Assert.ThrowsAny<Exception>(() => new MBContext().GetRestoreFullBackupContent(new MemoryStream(file), new ProtectedString("guess")));
        }

        [Fact]
        public void ASystemBackupFileIsKnownWithItsSystemAndAnAlteredOrForeignFileIsRefused()
        {
            byte[] file = Write(Backup("MKS7"), ManagerBackupType.System, null);
            var importer = new SMBImporter();

            Assert.Equal("MKS7", importer.ParseSystemNumberFromFile(Save("system.smb", file)));
            Assert.True(importer.IsSystemBackupFile(Save("system.smb", file)));
            Assert.False(importer.IsSystemBackupFile(Save("full.fmb", Write(Backup("MKS7"), ManagerBackupType.Full, "s3cret"))));
            Assert.Null(importer.ParseSystemNumberFromFile(Save("notes.smb", Encoding.ASCII.GetBytes("no backup"))));
            // A file of another kind: the same layout under another file ID.
            byte[] foreign = Latin1.GetBytes(Latin1.GetString(file).Replace("<FileID>MB</FileID>", "<FileID>XX</FileID>"));
            Assert.False(importer.IsSystemBackupFile(Save("foreign.smb", foreign)));

            // The stored data's hash sits right after the header.
            file[4 + BitConverter.ToInt32(file, 0)] ^= 0xFF;
            Assert.Throws<InvalidDataException>(() => new MBContext().GetRestoreSystemBackupContent(new MemoryStream(file)));
        }

        [Fact]
        public void ScheduleTimesWrittenUnderRegionalSettingsWithAnotherTimeSeparatorAreRestored()
        {
            var regional = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            regional.DateTimeFormat.TimeSeparator = ".";
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            var written = new MBSectionAdvancedKeyScheduleSlot();
            var standard = new MBSectionStandardKeySchedule();
            try
            {
                Thread.CurrentThread.CurrentCulture = regional;
                written.GetData(null, new KeyAdvancedScheduleSlot { FromDayOfWeek = ScheduleDayOfWeek.Monday, FromTime = new DateTime(2026, 3, 2, 8, 30, 0), ToDayOfWeek = ScheduleDayOfWeek.Friday, ToTime = new DateTime(2026, 3, 6, 17, 45, 0) });
                var day = new KeyStandardScheduleDay { Enabled = true, FromTime = new DateTime(1, 1, 1, 7, 15, 0), ToTime = new DateTime(1, 1, 1, 19, 0, 0) };
                standard.GetData(null, new KeyStandardSchedule { Sunday = day, Monday = day, Tuesday = day, Wednesday = day, Thursday = day, Friday = day, Saturday = day });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }

            var schedule = new KeyAdvancedSchedule();
            written.SaveData(null, schedule);
            KeyAdvancedScheduleSlot slot = Assert.Single(schedule.Slots);
            Assert.Equal(new DateTime(2026, 3, 2, 8, 30, 0), slot.FromTime);
            Assert.Equal(new DateTime(2026, 3, 6, 17, 45, 0), slot.ToTime);
            Assert.Equal("07:15:00", standard.MondayFrom);
            Assert.Equal("19:00:00", standard.SaturdayTo);
        }

        [Fact]
        public void AFullRestoreThatFailsPutsTheSupervisorPasswordFileBack()
        {
            new SupervisorPasswordFileManager().AddSupervisorInfo(1, "MKS42", "Supervisor", new ProtectedString("s3cret"));
            string passwords = Path.Combine(folders.Path, "GPUxData.dll");
            byte[] before = File.ReadAllBytes(passwords);
            var importer = new FMBImporter();

            // Before the restore writes the database, the file is moved aside; the restore then
            // fails before a supervisor of the backup is written.
            typeof(FMBImporter).GetMethod("BackupSupervisorPasswordFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(importer, null);
            Assert.False(File.Exists(passwords));
            typeof(FMBImporter).GetMethod("RestoreSupervisorPasswordFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(importer, null);

            Assert.Equal(before, File.ReadAllBytes(passwords));
        }

        [Fact]
        public void ALockchartRepairGivesAKeyLineWithoutAccessesItsRowAndThenChecksItsKeyGroups()
        {
            // Key line 1 has no access row; its key group 10 may open cylinder 5 (index 1, E_).
            var group = new Accesses { IDSystem = 1, ID = new AccessesID(AccessesKeyType.KeyGroup, 10) };
            group.SetAccess(1, new AccessTypes(AccessType.ON, AccessType.None));
            var stored = new List<Accesses> { group };
            registered.Fake<IAccessesService>();
            registered.Fake<IProgressViewActions>();
            registered.Fake<ILanguageManager>().Answer = call => "{0} {1}";
            registered.Fake<ICKeysTransceiver>();
            registered.Fake<ICylinderGroupsTransceiver>().On["GetCylinderGroupsBySystem"] = a => new ObservableCollection<CylinderGroup>();
            registered.Fake<IElectronicKeysTransceiver>().On["GetElectronicKeysBySystem"] = a => new ObservableCollection<ElectronicKey>();
            registered.Fake<IKeyLinesTransceiver>().On["GetKeyLinesBySystem"] = a => new ObservableCollection<KeyLine> { new KeyLine { IDSystem = 1, ID = 1 } };
            registered.Fake<IKeyGroupsTransceiver>().On["GetKeyGroupsBySystem"] = a => new ObservableCollection<KeyGroup> { new KeyGroup { IDSystem = 1, ID = 10, IDKeyLine = 1 } };
            registered.Fake<ICylindersTransceiver>().On["GetCylindersBySystem"] = a => new ObservableCollection<Cylinder> { new Cylinder { IDSystem = 1, ID = 5, AccessesIndex = 1, Type = CylinderType.E_, Status = CylinderStatus.Installed } };
            var accesses = registered.Fake<IAccessesTransceiver>();
            accesses.On["GetAccessesBySystem"] = a => new ObservableCollection<Accesses>(stored);
            accesses.On["CreateAccesses"] = a => { stored.Add((Accesses)a[0]); return null; };
            accesses.On["DeleteAccesses"] = a => { stored.Remove((Accesses)a[0]); return null; };

            new MBSectionAccesses().FixLockchartAccesses(1);

            Accesses keyLine = Assert.Single(stored, x => x.ID.KeyType == AccessesKeyType.KeyLine && x.ID.IDKey == 1);
            Assert.Equal(AccessType.OFF, keyLine.GetAccess(1).A);
            Assert.Same(group, Assert.Single(stored, x => x.ID.KeyType == AccessesKeyType.KeyGroup));
            Assert.Equal(AccessType.ON, group.GetAccess(1).A);
        }

        [Fact]
        public void FirmwareUpgradeSessionItemsAreRestoredUnderTheSystemTheirSessionIsRestoredInto()
        {
            // The transceivers are kept once read; they are made to ask the registry again.
            FieldInfo sessionsField = typeof(MBDataPart).GetField("_cylinderFirmwareUpgradeSessionsTransceiver", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo itemsField = typeof(MBDataPart).GetField("_cylinderFirmwareUpgradeSessionItemsTransceiver", BindingFlags.NonPublic | BindingFlags.Static);
            sessionsField.SetValue(null, null);
            itemsField.SetValue(null, null);
            registered.Undo(() => { sessionsField.SetValue(null, null); itemsField.SetValue(null, null); });
            var sessions = registered.Fake<ICylinderFirmwareUpgradeSessionsTransceiver>();
            var items = registered.Fake<ICylinderFirmwareUpgradeSessionItemsTransceiver>();
            items.On["CreateCylinderFirmwareUpgradeSessionItem"] = a => a[0];
            // A session of system 3 with one item, restored as system 8.
            var section = new MBSectionCylinderFirmwareUpgradeSessions();
            var session = new MBSectionCylinderFirmwareUpgradeSession { IDSystem = 3, ID = 5 };
            session.SessionItems.SessionItems.Add(new MBSectionCylinderFirmwareUpgradeSessionItem { IDSystem = 3, IDSession = 5, ID = 1, IDCylinder = 7 });
            section.Sessions.Add(session);
            var context = new MBContext { NewSystemID = 8 };

            section.SaveData(context, context.NewSystemID);

            var created = (CylinderFirmwareUpgradeSession)Assert.Single(sessions.Calls).Args[0];
            var item = (CylinderFirmwareUpgradeSessionItem)Assert.Single(items.Calls).Args[0];
            Assert.Equal(8, created.IDSystem);
            Assert.Equal(created.IDSystem, item.IDSystem);
            Assert.Equal(created.ID, item.IDSession);
        }
    }
}
