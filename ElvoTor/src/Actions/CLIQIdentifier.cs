/*
 * Holds a CLIQ group number and a CLIQ UID as two mutable integer properties with no validation.
 */
namespace ElvoTor.Actions;

public class CLIQIdentifier
{
	private int _CLIQGroup;

	private int _CLIQUID;

	public int CLIQGroup
	{
		get
		{
			return _CLIQGroup;
		}
		set
		{
			_CLIQGroup = value;
		}
	}

	public int CLIQUID
	{
		get
		{
			return _CLIQUID;
		}
		set
		{
			_CLIQUID = value;
		}
	}
}
