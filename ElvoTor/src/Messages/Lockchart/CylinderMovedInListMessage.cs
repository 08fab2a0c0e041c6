/*
 * Payload-free MessageBase subclass whose type alone announces that a cylinder moved in a list.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class CylinderMovedInListMessage : MessageBase
    {
        public CylinderMovedInListMessage() : base()
        {
        }
    }
}
