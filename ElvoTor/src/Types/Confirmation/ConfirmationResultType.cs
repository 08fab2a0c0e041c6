/*
 * Canceled is 0, so a default value reads as canceled, not as Correct or Incorrect.
 */
namespace ElvoTor.Types.Confirmation
{
	public enum ConfirmationResultType
	{
		Canceled,

		Correct,
		Incorrect
	}
}
