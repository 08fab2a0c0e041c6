using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.AuditTrails
{
	/// <summary>
	/// Emitted when the AuditTrail is switch between activated and dactivated
	/// </summary>
	public class SwitchCylinderAuditTrailChangedMessage : MessageBase
    {
        /// <summary>
        /// True means the audit trail was switched on, false means it was switched off.
        /// </summary>
        public SwitchCylinderAuditTrailChangedMessage(bool activated)
        {
            Activated = activated;
        }

        public bool Activated { get; private set; }
    }
}
