/*
 * Kind of cylinder side in an access: None is 0, then Cylinder or CylinderGroup.
 */
namespace ElvoTor.Types.Accesses
{
	public enum AccessesCylinderType
	{
		None,

		Cylinder,
		CylinderGroup
	}
}
