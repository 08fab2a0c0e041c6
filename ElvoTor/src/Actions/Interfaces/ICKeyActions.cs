/*
 * Declares C-Key operations: menu, card and lockchart views, PIN reset and change through a port,
 * disable, broken, lost and return status changes on a CKey record, and firmware-upgrade mode.
 */
using ElvoTor.Actions.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;

namespace ElvoTor.Actions.Interfaces
{
    public interface ICKeyActions : IActionsBase
    {
        void ShowContextMenu();
        void ShowCard();
        void ShowLockchart();
        /// <summary>
        /// The two ShowResetPIN overloads differ only in their last argument, an approver flag or a
        /// kswid as ProtectedBytes. Both return bool.
        /// </summary>
        bool ShowResetPIN(CLIQAPIPDPort pdPort, CLIQAPIElementIdentity cKeyIdentity, bool isApproverCKey);
        bool ShowResetPIN(CLIQAPIPDPort pdPort, CLIQAPIElementIdentity cKeyIdentity, ProtectedBytes kswid);
        void ShowChangePIN(CLIQAPIPDPort pdPort);
        void DisableCKey(CKey ckey);
        void MarkCKeyAsBroken(CKey ckey);
        void MarkCKeyAsLost(CKey ckey, string message = null);
        void ReturnCKeyToSystem(CKey ckey);
        void ResetCKeyPINInKeyPort(CKey ckey);
        /// <summary>
        /// Takes the target mode as a flag, so the same call can enter or leave firmware-upgrade
        /// mode.
        /// </summary>
        bool SetCKeyFirmwareUpgradeMode(CKey cKey, bool setToFirmwareUpgradeMode);
        void UpdateCKeyTotalMemorySizeIfNeeded(CLIQAPIPDPort pdPort, CKey cKey);
    }
}
