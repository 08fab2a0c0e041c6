/*
 * Carries a ColumnsInformation with an insert position and a remove position. Both are copied as
 * given, with no range or order check, so receivers must validate them against the column count.
 */
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.UIModel.Columns;

namespace ElvoTor.Messages.Columns
{
	public class ColumnsToSortMessage : MessageBase
	{
		public ColumnsToSortMessage(
			ColumnsInformation columns,
			int indexToInsert, int indexToRemove)
		{
			Columns = columns;
			IndexToInsert = indexToInsert;
			IndexToRemove = indexToRemove;
		}

		public ColumnsInformation Columns { get; internal set; }
		public int IndexToInsert { get; internal set; }
		public int IndexToRemove { get; internal set; }
	}
}
