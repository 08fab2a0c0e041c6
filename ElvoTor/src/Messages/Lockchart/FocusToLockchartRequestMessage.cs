/*
 * Payload-free MessageBase subclass whose type alone requests focus for the lockchart.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class FocusToLockchartRequestMessage : MessageBase
    {
        public FocusToLockchartRequestMessage() : base()
        {
        }
    }
}
