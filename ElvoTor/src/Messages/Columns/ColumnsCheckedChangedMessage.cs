/*
 * Carries a ColumnsInformation reference, stored without checks. Code in the same assembly may
 * reassign it through the internal setter.
 */
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.UIModel.Columns;

namespace ElvoTor.Messages.Columns
{
	public class ColumnsCheckedChangedMessage : MessageBase
	{
		public ColumnsCheckedChangedMessage(
			ColumnsInformation columns)
		{
			Columns = columns;
		}

		public ColumnsInformation Columns { get; internal set; }
	}
}
