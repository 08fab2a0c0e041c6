/*
 * Combines a replacement text with start, end and current progress integers for one view ID. None
 * of them are validated, and all but ViewID can be reassigned by same-assembly code through
 * internal setters.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Progress
{
	public class ProgressViewChangeTextAndProgressMessage : MessageBase
	{
		public ProgressViewChangeTextAndProgressMessage(
			string viewID, string newText, 
			int startProgress, int endProgress,
			int currentProgress)
		{
			ViewID = viewID;
			NewText = newText;
			StartProgress = startProgress;
			EndProgress = endProgress;
			CurrentProgress = currentProgress;
		}

		public string ViewID { get; private set; }
		public string NewText { get; internal set; }
		public int StartProgress { get; internal set; }
		public int EndProgress { get; internal set; }
		public int CurrentProgress { get; internal set; }
	}
}
