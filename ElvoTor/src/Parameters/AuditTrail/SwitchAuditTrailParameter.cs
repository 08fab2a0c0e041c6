/*
 * Bundles a Cylinder with two separate audit-trail flags, all three stored as the constructor
 * receives them.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;


namespace ElvoTor.Parameters.AuditTrail
{
    public class SwitchAuditTrailParameter : ParameterBase
    {
        public SwitchAuditTrailParameter(bool enableAuditTrail, bool enableAuditTrailB, Cylinder cylinder)
        {
            Cylinder = cylinder;
            EnableAuditTrail = enableAuditTrail;
            // EnableAuditTrailB is its own flag; nothing here derives it from EnableAuditTrail or
            // checks the two against each other.
            EnableAuditTrailB = enableAuditTrailB;
        }

        public Cylinder Cylinder { get; internal set; }
        public bool EnableAuditTrail { get; internal set; }
        public bool EnableAuditTrailB { get; internal set; }
    }
}
