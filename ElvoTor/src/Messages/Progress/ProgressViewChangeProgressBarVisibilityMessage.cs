/*
 * Carries a view ID string plus the ProgressBarVisible and UseIndeterministic flags, all fixed at
 * construction. The ID is stored unchecked, so a null or empty string passes through.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Progress
{
	public class ProgressViewChangeProgressBarVisibilityMessage : MessageBase
	{
		public ProgressViewChangeProgressBarVisibilityMessage(
			string viewID, bool progressBarVisible, bool useIndeterministic)
		{
			ViewID = viewID;
			ProgressBarVisible = progressBarVisible;
			UseIndeterministic = useIndeterministic;
		}

		public string ViewID { get; private set; }
		public bool ProgressBarVisible { get; private set; }
		public bool UseIndeterministic { get; private set; }
	}
}
