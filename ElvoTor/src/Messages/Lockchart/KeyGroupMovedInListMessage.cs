/*
 * Payload-free MessageBase subclass whose type alone announces that a key group moved in a list.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class KeyGroupMovedInListMessage : MessageBase
    {
        public KeyGroupMovedInListMessage() : base()
        {
        }
    }
}
