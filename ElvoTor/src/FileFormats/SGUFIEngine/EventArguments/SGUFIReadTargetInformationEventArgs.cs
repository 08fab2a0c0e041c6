/*
 * Cancellable event data carrying a target information list, which only the constructor sets;
 * Cancel starts false until a handler changes it.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFIReadTargetInformationEventArgs : SGUFICancellableEventArgs
{
	public SGUFIReadTargetInformationEventArgs(SGUFITargetInformationList targetInformation) : base()
	{
		TargetInformation = targetInformation;
	}

	public SGUFITargetInformationList TargetInformation { get; private set; }
}
