using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.AuditTrails
{
	/// <summary>
	/// Emitted when the AuditTrail start saving the audit trails
	/// </summary>
	public class StartSavingAuditTrailsMessage : MessageBase
    {
        /// <summary>
        /// Pairs with FinishSavingAuditTrailsMessage, which ends the saving phase.
        /// </summary>
        public StartSavingAuditTrailsMessage() { }
    }
}
