/*
 * Message carrying an InstallStepType value that is set in the constructor and cannot be changed
 * from outside.
 */
using WPFInstaller.Managers.Messages.DataModel;
using WPFInstaller.Types;

namespace WPFInstaller.Messages.Installation
{
    public class InstallActionStartedMessage : MessageBase
    {
        public InstallActionStartedMessage(InstallStepType action)
        {
            Action = action;
        }

        public InstallStepType Action { get; private set; }
    }
}
