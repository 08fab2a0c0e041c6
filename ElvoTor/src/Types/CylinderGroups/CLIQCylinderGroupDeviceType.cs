/*
 * Has a single member, CONSTRUCTION_LOCK, which is also the default value 0.
 */
namespace ElvoTor.Types.CylinderGroups
{
	public enum CLIQCylinderGroupDeviceType
	{
      CONSTRUCTION_LOCK
	}
}
