/*
 * Allows the editor only on single or grouped cylinder rows whose underlying cylinder was created
 * manually; a null row or any other row kind gives false.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
	public class CylinderArticleNumberCellEditionHandler : ICellEditionHandler
	{
		public CylinderArticleNumberCellEditionHandler()
		{

		}

		public bool CanShowEditor(object data, int fieldID)
		{
			if (data == null)
			{
				return false;
			}

			// fieldID is never read, so every field of a row gets the same answer.
			switch (((CylinderListItemAdapter)data).ID.ItemType)
			{
				case CylinderListItemType.Cylinder:
					{
						var underlyingCylinder = ((CylinderListItemCylinderAdapter)data).UnderlyingCylinder;
						if (underlyingCylinder.CreationMode == CylinderCreationMode.Manually)
						{
							return true;
						}

						return false;
					}
				case CylinderListItemType.CylinderGrouped:
					{
						var underlyingCylinder = ((CylinderListItemCylinderAdapter)data).UnderlyingCylinder;
						if (underlyingCylinder.CreationMode == CylinderCreationMode.Manually)
						{
							return true;
						}

						return false;
					}
				default:
					return false;
			}
		}
	}
}
