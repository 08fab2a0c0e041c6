using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFIResolveTrickEventArgs : SGUFIEventArgs
{
	public SGUFIResolveTrickEventArgs(SGUFITrickType trickType) : base()
	{
		TrickType = trickType;
	}

	public SGUFITrickType TrickType { get; private set; }
}
