/*
 * Holds one comment entry with its type, title and text; a new entry has type None and an empty
 * title and comment.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel;

public class SGUFICommentInformation
{
	public SGUFICommentInformation()
	{
		CommentType = SGUFICommentType.None;
		Title = "";
		Comment = "";
	}

	public SGUFICommentType CommentType { get; set; }
	public string Title { get; set; }
	public string Comment { get; set; }
}
