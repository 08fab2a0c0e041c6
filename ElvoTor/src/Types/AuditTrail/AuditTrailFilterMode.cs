/*
 * Audit trail filter modes. None, value 0, is the default.
 */
namespace ElvoTor.Types.AuditTrail
{
	public enum AuditTrailFilterMode
	{
		None,
		Complete,
		NumberLastEvents,
		SpecificDates
	}
}
