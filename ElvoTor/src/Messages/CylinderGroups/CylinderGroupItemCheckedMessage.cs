/*
 * Signals that a cylinder group item was checked; it carries no data.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.CylinderGroups
{
	public class CylinderGroupItemCheckedMessage : MessageBase
    {
        public CylinderGroupItemCheckedMessage() { }
    }
}
