/*
 * Decides whether a cylinder list cell may open its editor for field 211. The row must be a single
 * or grouped cylinder row with an underlying cylinder. At least one of the cylinder's two
 * programmed modes must be Functional, and the cylinder utility must judge the cylinder
 * electronic. Every other row kind, field or state gives false.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.Lists.CylinderList;
using Telerik.Windows.Controls.GridView;
using ElvoTor.Utils.Cylinders;

namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
	public class CylinderASICVersionCellEditionHandler : ICellEditionHandler
	{
		public CylinderASICVersionCellEditionHandler()
		{

		}

		public bool CanShowEditor(object data, int fieldID)
		{
			if (data == null)
			{
				return false;
			}

			// Non-null data of a class other than CylinderListItemAdapter throws
			// InvalidCastException at this cast instead of returning false.
			CylinderListItemType itemType = ((CylinderListItemAdapter)data).ID.ItemType;

			switch (itemType)
			{
				case CylinderListItemType.Cylinder:
					{
						DataModel.Cylinder cylinder = ((CylinderListItemCylinderAdapter)data).UnderlyingCylinder;
						if (cylinder == null)
						{
							return false;
						}

						// One Functional side is enough: mode A Functional with mode B not
						// Functional still goes on to the field check.
						if ((cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional) && (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional))
						{
							return false;
						}

						if (fieldID == 211)
						{
							return new CylinderUtils().IsElectronic(cylinder);
						}
						return false;
					}
				case CylinderListItemType.CylinderGrouped:
					{
						DataModel.Cylinder cylinder = ((CylinderListItemCylinderGroupedAdapter)data).UnderlyingCylinder;
						if (cylinder == null)
						{
							return false;
						}

						if ((cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional) && (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional))
						{
							return false;
						}

						if (fieldID == 211)
						{
							return new CylinderUtils().IsElectronic(cylinder);
						}
						return false;
					}
				default:
					return false;
			}
		}
	}
}
