/*
 * Carries the updated RemotePD object; a private setter fixes it at construction.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Remote
{
    public class RemotePDUpdatedMessage : MessageBase
    {
        public RemotePDUpdatedMessage(RemotePD remotePD) : base()
        {
            RemotePD = remotePD;
        }

        #region Properties

        public RemotePD RemotePD { get; private set; }

        #endregion Properties
    }
}
