/*
 * Outcome of comparing an inserted element. None is 0 and OK is 1.
 */
namespace ElvoTor.Types.CLIQ
{
	public enum SameElementInsertedResult
	{
		None,

		OK,
		LocalPDNotConnected,
		ElementNotInserted,
		DifferentAACode,
		DifferentMKS,
		DifferentFCode,
		DifferentGroup,
		DifferentUID
	}
}
