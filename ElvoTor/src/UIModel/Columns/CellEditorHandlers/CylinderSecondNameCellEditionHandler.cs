/*
 * Allows the editor on every single or grouped cylinder row, whatever the field or the underlying
 * cylinder; group rows, other row kinds and a null row give false.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
	public class CylinderSecondNameCellEditionHandler : ICellEditionHandler
	{
		public CylinderSecondNameCellEditionHandler()
		{

		}

		public bool CanShowEditor(object data, int fieldID)
		{
			if (data == null)
			{
				return false;
			}

			CylinderListItemType itemType = ((CylinderListItemAdapter)data).ID.ItemType;

			switch (itemType)
			{
				case CylinderListItemType.CylinderGroup:
					return false;
				case CylinderListItemType.Cylinder:
				case CylinderListItemType.CylinderGrouped:
					return true;
				default:
					return false;
			}
		}
	}
}
