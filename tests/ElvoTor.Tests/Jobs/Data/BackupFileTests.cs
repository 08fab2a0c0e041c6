using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.FileFormats.Backup.DataParts.Sections;
using ElvoTor.FileFormats.Backup;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Tests.CLIQ;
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
    }
}
