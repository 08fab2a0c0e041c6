/*
 * Payload-free request to resume the lockchart key detector; it is the counterpart of
 * PauseLockchartKeyDetectorRequestMessage.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class ResumeLockchartKeyDetectorRequestMessage : MessageBase
    {
        public ResumeLockchartKeyDetectorRequestMessage() : base()
        {
        }
    }
}
