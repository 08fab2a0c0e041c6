/*
 * Payload-free request to pause the lockchart key detector;
 * ResumeLockchartKeyDetectorRequestMessage is its counterpart.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class PauseLockchartKeyDetectorRequestMessage : MessageBase
    {
        public PauseLockchartKeyDetectorRequestMessage() : base()
        {
        }
    }
}
