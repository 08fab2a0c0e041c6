/*
 * Payload-free request to resume the connection status timer; it is the counterpart of
 * PauseConnectionStatusTimerRequestMessage.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Remote
{
    public class ResumeConnectionStatusTimerRequestMessage : MessageBase
    {
        public ResumeConnectionStatusTimerRequestMessage() : base()
        {
        }
    }
}
