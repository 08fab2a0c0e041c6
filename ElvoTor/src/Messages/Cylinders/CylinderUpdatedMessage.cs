/*
 * Carries an updated cylinder, set once by the constructor and read-only to receivers.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Cylinders
{
	public class CylinderUpdatedMessage : MessageBase
    {
        public CylinderUpdatedMessage(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        public Cylinder Cylinder { get; private set; }
    }
}
