using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.AuditTrails
{
	/// <summary>
	/// Emitted when the AuditTrail finish saving the audit trails
	/// </summary>
	public class FinishSavingAuditTrailsMessage : MessageBase
    {
        /// <summary>
        /// Pairs with StartSavingAuditTrailsMessage to close a saving phase.
        /// </summary>
        public FinishSavingAuditTrailsMessage() { }
    }
}
