/*
 * Carries the list adapter of a deleted cylinder group rather than the group data object. It is
 * set once by the constructor.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.CylinderGroups
{
	public class CylinderGroupDeletedMessage : MessageBase
    {
        public CylinderGroupDeletedMessage(CylinderListItemCylinderGroupAdapter cylinderGroup)
        {
            CylinderGroup = cylinderGroup;
        }

        public CylinderListItemCylinderGroupAdapter CylinderGroup { get; private set; }
    }
}
