/*
 * How a cylinder came to exist. None, value 0, means unset.
 */
namespace ElvoTor.Types.Cylinders
{
	public enum CylinderCreationMode
	{
		None,

		Imported,
		Manually
	}
}
