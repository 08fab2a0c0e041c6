/*
 * Carries a newly created cylinder group and the cylinders included in it. Both values are set
 * only by the constructor and are read-only to receivers.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;
using System.Collections.Generic;

namespace ElvoTor.Messages.CylinderGroups
{
	public class CylinderGroupCreatedMessage : MessageBase
    {
        public CylinderGroupCreatedMessage(CylinderGroup cylinderGroup, List<Cylinder> includedCylinders)
        {
            CylinderGroup = cylinderGroup;
            // Stored as passed, not copied.
            IncludedCylinders = includedCylinders;
        }

        public CylinderGroup CylinderGroup { get; private set; }
        public List<Cylinder> IncludedCylinders { get; private set; }
    }
}
