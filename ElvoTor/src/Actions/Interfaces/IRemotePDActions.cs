/*
 * Declares remote PD menu and card display, config file generation as a Task of bool, switching
 * the active state, and USB trace file generation. Implementations are disposable.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using System;
using System.Threading.Tasks;

namespace ElvoTor.Actions.Interfaces
{
    public interface IRemotePDActions:IActionsBase, IDisposable
    {
        void ShowContextMenu();

        void ShowCard();

        Task<bool> GenerateConfigFile(RemotePD remotePD);

        void SwitchActive(RemotePD remotePD);
        void GenerateUSBTraceFile(RemotePD remotePD);
    }
}
