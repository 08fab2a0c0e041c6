/*
 * Declares a per-system overdue-key sweep and checks on hand-in, hand-out edit and mechanical-key
 * deletion. The edit check returns an EntityUpdateNotificationResult and the others return bool.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Notifications;

namespace ElvoTor.Actions.Interfaces
{
    public interface IOverdueKeysNotificationsActions
    {
        void CheckForOverdueKeys(int idSystem);

        bool CheckForKeyHandedIn(int idSystem, HandOutKeyType keyType, int idKey);

        EntityUpdateNotificationResult CheckForKeyHandOutEdited(HandOut handOut);

        bool CheckForDeletedMechanicalKey(MechanicalKey mechanicalKey);
    }
}
