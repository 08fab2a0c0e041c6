using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFIShowCommentEventArgs : SGUFIEventArgs
{
	public SGUFIShowCommentEventArgs(SGUFICommentInformation commentInformation) : base()
	{
		CommentInformation = commentInformation;
	}

	public SGUFICommentInformation CommentInformation { get; private set; }
}
