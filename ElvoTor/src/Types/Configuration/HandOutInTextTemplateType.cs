/*
 * Template kind, HandOut or HandIn. None, value 0, means unset.
 */
namespace ElvoTor.Types.Configuration
{
	public enum HandOutInTextTemplateType
	{
        None,

		HandOut,
		HandIn
	}
}
