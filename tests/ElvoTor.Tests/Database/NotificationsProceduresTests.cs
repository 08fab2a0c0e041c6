using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Managers.BackwardsStorage;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.Security;
using Xunit;
using static ElvoTor.Tests.Database.RecordingDatabase;

namespace ElvoTor.Tests.Database
{
    [Collection("ServiceLocator")]
    public class NotificationsProceduresTests
    {
        [Fact]
        public void TheNotificationsBackwardsStorageSecureInformationAndAESCallsFindTheirProcedures()
        {
            using (var db = new RecordingDatabase())
            {
                var bytes = new ProtectedBytes(new byte[] { 1 });
                var overdueKeys = new OverdueKeysNotificationsTransceiver();
                var overdueKey = new OverdueKeyNotification(NotificationKeyType.ElectronicKey, 3);
                Call(() => overdueKeys.GetOverdueKeysNotificationsBySystem(1));
                Call(() => overdueKeys.CreateOverdueKeyNotification(overdueKey));
                Call(() => overdueKeys.SetOverdueKeyNotificationsAsSeen(1));
                Call(() => overdueKeys.DeleteOverdueKeysNotificationsBySystem(1));
                Call(() => overdueKeys.DeleteOverdueKeyNotification(overdueKey));
                Call(() => overdueKeys.DeleteOverdueKeyNotifications());
                var employees = new OverdueEmployeesNotificationsTransceiver();
                Call(() => employees.GetOverdueEmployeesNotifications(1));
                Call(() => employees.CreateOverdueEmployeeNotification(new OverdueEmployeeNotification()));
                Call(() => employees.SetOverdueEmployeeNotificationsAsSeen(1));
                Call(() => employees.DeleteOverdueEmployeeNotification(new OverdueEmployeeNotification()));
                Call(() => employees.DeleteOverdueEmployeeNotificationsBySystem(1));
                Call(() => employees.DeleteOverdueEmployeeNotifications());
                var visitors = new OverdueVisitorsNotificationsTransceiver();
                Call(() => visitors.GetOverdueVisitorsNotifications(1));
                Call(() => visitors.CreateOverdueVisitorNotification(new OverdueVisitorNotification()));
                Call(() => visitors.SetOverdueVisitorNotificationsAsSeen(1));
                Call(() => visitors.DeleteOverdueVisitorNotification(new OverdueVisitorNotification()));
                Call(() => visitors.DeleteOverdueVisitorNotificationsBySystem(1));
                Call(() => visitors.DeleteOverdueVisitorNotifications());
                var revalidated = new RevalidatedKeysNotificationsTransceiver();
                Call(() => revalidated.GetRevalidatedKeysNotificationsBySystem(1));
                Call(() => revalidated.CreateRevalidatedKeyNotification(new RevalidatedKeyNotification()));
                Call(() => revalidated.DeleteRevalidatedKeysNotificationsBySystem(1));
                var tasks = new ControllerTaskReceivedNotificationsTransceiver();
                Call(() => tasks.GetControllerTaskReceivedNotificationsBySystem(1));
                Call(() => tasks.CreateControllerTaskReceivedNotification(new ControllerTaskReceivedNotification()));
                Call(() => tasks.DeleteControllerTaskReceivedNotificationsBySystem(1));
                var reminders = new BackupReminderNotificationsTransceiver();
                Call(() => reminders.GetBackupReminderNotifications());
                Call(() => reminders.GetBackupReminderNotificationsBySystem(1));
                Call(() => reminders.CreateBackupReminderNotification(new BackupReminderNotification()));
                Call(() => reminders.UpdateBackupReminderNotification(new BackupReminderNotification()));
                Call(() => reminders.SetBackupReminderNotificationsAsSeen());
                Call(() => reminders.DeleteBackupReminderNotification(new BackupReminderNotification()));
                Call(() => reminders.DeleteBackupReminderNotificationsBySystem(1));
                Call(() => reminders.DeleteBackupReminderNotifications());
                var secInfo = new CLIQSecInfoTransceiver();
                Call(() => secInfo.GetCLIQSecInfoBySystem(1));
                Call(() => secInfo.CreateCLIQSecInfo(1, "0102"));
                Call(() => secInfo.UpdateCLIQSecInfo(1, "0102"));
                Call(() => secInfo.DeleteCLIQSecInfoBySystem(1));
                var documents = new BackwardsStorageManager();
                Call(() => documents.CreateDocumentInDatabaseDirect(1, BackwardsStorageDocumentType.ELS, new byte[1], BackwardsStorageDocumentType.ELS, new byte[1]));
                Call(() => documents.UpdateDocumentInDatabase(1, BackwardsStorageDocumentType.None, null));
                Call(() => documents.DeleteDocumentInDatabase(1));
                Call(() => documents.GetDocumentInDatabase(1));
                var aes = new CLIQAPITransceiver();
                Call(() => aes.GetSoftwareInformation(1));
                Call(() => aes.CreateSoftwareInformation(1, default, default, bytes));
                Call(() => aes.DeleteSoftwareBySystem(1));
                Call(() => aes.GetKPWDData(1));
                Call(() => aes.GetSystemInformation(1));
                Call(() => aes.CreateSystemInformation(1, default, "MKS", default, bytes, bytes, bytes));
                Call(() => aes.UpdateSystemInformation(1, bytes));
                Call(() => aes.DeleteSystem(1));
                Call(() => aes.GetIDSystemByMKS("MKS"));
                Call(() => aes.GetGroupsBySystem(1));
                Call(() => aes.CreateGroup(1, default, 2, bytes, null));
                Call(() => aes.DeleteGroupsBySystem(1));
                Call(() => aes.GetGroup(1, default, 2));
                Call(() => aes.GetGroupsByFCode(1, default));
                Call(() => aes.GetSystemKeysBySystem(1));
                Call(() => aes.CreateSystemKey(1, 2, default, 3, 4, default, null, bytes, null, null, null, bytes));
                Call(() => aes.DeleteSystemKeysBySystem(1));
                Call(() => aes.GetSystemKeyKSWIDPWD(1, default, 3, 4));
                Call(() => aes.GetSystemKey(1, 3, 4));
                Call(() => aes.DisableSystemKey(1, 2));
                Call(() => aes.ReplaceMasterCKey(1, 2));
                Call(() => aes.GetRandomModifiersBySystem(1));
                Call(() => aes.CreateRandomModifier(1, 2, bytes, bytes));
                Call(() => aes.DeleteRandomModifiersBySystem(1));
                Call(() => aes.GetRandomModifier(1, 2));
                Call(() => aes.GetCryptoKeysBySystem(1));
                Call(() => aes.CreateCryptoKey(1, 2, 3, bytes));
                Call(() => aes.DeleteCryptoKeysBySystem(1));
                Call(() => aes.DeleteCryptoKeysBySystemKey(1, 3));
                Call(() => aes.GetCryptoKey(1, 3, 2));

                Assert.Equal(70, System.Linq.Enumerable.Count(db.Called));
                Assert.Empty(db.Mismatches());
            }
        }
    }
}
