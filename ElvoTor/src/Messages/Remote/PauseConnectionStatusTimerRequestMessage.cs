/*
 * Payload-free request to pause the connection status timer;
 * ResumeConnectionStatusTimerRequestMessage is its counterpart.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Remote
{
    public class PauseConnectionStatusTimerRequestMessage : MessageBase
    {
        public PauseConnectionStatusTimerRequestMessage() : base()
        {
        }
    }
}
