/*
 * Cancellable event data carrying a creator information object. Only the constructor sets that
 * property, and Cancel starts false.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFIReadCreatorInformationEventArgs : SGUFICancellableEventArgs
{
	public SGUFIReadCreatorInformationEventArgs(SGUFICreatorInformation creatorInformation) : base()
	{
		CreatorInformation = creatorInformation;
	}

	public SGUFICreatorInformation CreatorInformation { get; private set; }
}
