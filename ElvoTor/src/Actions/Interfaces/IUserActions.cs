/*
 * Declares user menu and card display, activation, deactivation and deletion, and approver C-key
 * lookup with an approver existence check. It also declares password and rights views and setting
 * a password from a ProtectedString. Implementations are disposable.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using System;
using ElvoTor.Utils.Security;

namespace ElvoTor.Actions.Interfaces
{
    public interface IUserActions : IActionsBase, IDisposable
    {
        void ShowContextMenu();

        void ShowCard();

        void ActivateUser(User user);

        void DeactivateUser(User user);

        CKey GetApproverCKey();

        bool IsThereApproverUserForThisSystem();

        void DeleteUser(User user);

        void ShowSetPassword();
        void ShowSetUserRights();

        bool SetUserPassword(User user, ProtectedString newPassword);
    }
}
