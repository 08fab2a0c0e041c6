/*
 * Wraps one Cylinder as a ParameterBase object, set by the constructor.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.AuditTrail
{
    public class SetupSwitchCylinderAuditTrailParameter : ParameterBase
    {
        public SetupSwitchCylinderAuditTrailParameter(Cylinder cylinder)
        {
            Cylinder = cylinder;
        }

        /// <summary>
        /// The internal setter lets only code in this assembly replace the cylinder later.
        /// </summary>
        public Cylinder Cylinder { get; internal set; }
    }
}
