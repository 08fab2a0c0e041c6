/*
 * Carries a newly created cylinder, set once by the constructor and read-only to receivers.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Cylinders
{
	public class CylinderCreatedMessage : MessageBase
    {
        public CylinderCreatedMessage(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }
    }
}
