/*
 * Side of a cylinder. None is 0, and Both is 3, after ASide and BSide.
 */
namespace ElvoTor.Types.Cylinders
{
	public enum CylinderSide
	{
		None,

		ASide,
		BSide,
		Both
	}
}
