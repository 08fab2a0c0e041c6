/*
 * Kind of key an access refers to. None, value 0, means unset.
 */
namespace ElvoTor.Types.Accesses
{
	public enum AccessesKeyType
	{
		None,

		KeyLine,
		KeyGroup,
		ElectronicKey,
		MechanicalKey,
		CKey
	}
}
