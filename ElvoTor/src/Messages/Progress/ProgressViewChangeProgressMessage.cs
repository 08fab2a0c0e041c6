/*
 * Carries a view ID and start, end and current progress integers, all stored unchecked, so current
 * 15 with start 0 and end 10 is accepted. Only the ID lacks an internal setter.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Progress
{
	public class ProgressViewChangeProgressMessage : MessageBase
	{
		public ProgressViewChangeProgressMessage(
			string viewID, 
			int startProgress, int endProgress,
			int currentProgress)
		{
			ViewID = viewID;
			StartProgress = startProgress;
			EndProgress = endProgress;
			CurrentProgress = currentProgress;
		}

		public string ViewID { get; private set; }
		public int StartProgress { get; internal set; }
		public int EndProgress { get; internal set; }
		public int CurrentProgress { get; internal set; }
	}
}
