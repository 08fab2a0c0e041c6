/*
 * Carries several created cylinders. The constructor starts an empty list, which senders fill or
 * replace through the public setter.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;
using System.Collections.Generic;

namespace ElvoTor.Messages.Cylinders
{
	public class MultipleCylinderCreatedMessage : MessageBase
    {
        public MultipleCylinderCreatedMessage()
        {
            Cylinders = new List<Cylinder>();
        }

        public List<Cylinder> Cylinders { get; set; }
    }
}
