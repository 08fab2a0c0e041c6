/*
 * Whether a key opens a cylinder. No is 0, followed by per-side answers.
 */
namespace ElvoTor.Types.Accesses
{
	public enum CanKeyOpenCylinderType
	{
		No,
		Yes,
		ASide,
		BSide,
		Both
	}
}
