/*
 * Carries a ColumnsDataModel reference without checks, so null passes through. Its internal setter
 * lets code in the same assembly replace it after construction.
 */
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.UIModel.Columns;

namespace ElvoTor.Messages.Columns
{
	public class ColumnsChangedMessage : MessageBase
	{
		public ColumnsChangedMessage(
			ColumnsDataModel columnsDataModel)
		{
			ColumnsDataModel = columnsDataModel;
		}

		public ColumnsDataModel ColumnsDataModel { get; internal set; }
	}
}
