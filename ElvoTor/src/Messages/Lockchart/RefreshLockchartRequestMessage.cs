/*
 * Payload-free MessageBase subclass whose type alone requests a lockchart refresh.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class RefreshLockchartRequestMessage : MessageBase
    {
        public RefreshLockchartRequestMessage() : base()
        {
        }
    }
}
