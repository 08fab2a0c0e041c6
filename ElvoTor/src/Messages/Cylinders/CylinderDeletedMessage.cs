/*
 * Carries the list adapter of a deleted cylinder instead of the cylinder data object. It is set
 * once by the constructor.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Cylinders
{
	public class CylinderDeletedMessage : MessageBase
    {
        public CylinderDeletedMessage(CylinderListItemCylinderAdapter cylinder)
        {
            Cylinder = cylinder;
        }

        public CylinderListItemCylinderAdapter Cylinder { get; private set; }
    }
}
