/*
 * Decides whether a cylinder list cell may open its editor for field 207 or 208 on single and
 * grouped cylinder rows. It ignores the programmed modes and looks only at the cylinder type, with
 * the same type list for both fields. A null row, a null cylinder, any other row kind or any other
 * field gives false.
 */
using System;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
	public class CylinderLengthCellEditionHandler : ICellEditionHandler
	{
		public CylinderLengthCellEditionHandler()
		{

		}

		public bool CanShowEditor(object data, int fieldID)
		{
			if (data == null)
			{
				return false;
			}

			// Non-null data of a class other than CylinderListItemAdapter throws
			// InvalidCastException at this cast.
			CylinderListItemType itemType = ((CylinderListItemAdapter)data).ID.ItemType;

			switch (itemType)
			{
				case CylinderListItemType.Cylinder:
					{
						var cylinder = ((CylinderListItemCylinderAdapter)data).UnderlyingCylinder;
						if (cylinder == null)
						{
							return false;
						}

						if (fieldID == 207)
						{
							var type = cylinder.Type;

							// Both fields accept the same five types: M_, E_, EM, EE and ME.
							// Every other type, for example _E, cannot be edited.
							switch (type)
							{
								case CylinderType.M_:
								case CylinderType.E_:
								case CylinderType.EM:
								case CylinderType.EE:
								case CylinderType.ME:
									return true;
								default:
									return false;
							}
						}
						else if (fieldID == 208)
						{
							var type = cylinder.Type;

							switch (type)
							{
								case CylinderType.M_:
								case CylinderType.E_:
								case CylinderType.EM:
								case CylinderType.EE:
								case CylinderType.ME:
									return true;
								default:
									return false;
							}
						}

						// Reached for any fieldID other than 207 and 208, for example 209, even
						// when the cylinder's type is in the list.
						return false;
					}
				// Grouped rows follow exactly the same checks as single cylinder rows above, so a
				// change to one branch has to be repeated in the other to keep the two row kinds
				// consistent.
				case CylinderListItemType.CylinderGrouped:
					{
						var cylinder = ((CylinderListItemCylinderAdapter)data).UnderlyingCylinder;
						if (cylinder == null)
						{
							return false;
						}

						if (fieldID == 207)
						{
							var type = cylinder.Type;

							switch (type)
							{
								case CylinderType.M_:
								case CylinderType.E_:
								case CylinderType.EM:
								case CylinderType.EE:
								case CylinderType.ME:
									return true;
								default:
									return false;
							}
						}
						else if (fieldID == 208)
						{
							var type = cylinder.Type;

							switch (type)
							{
								case CylinderType.M_:
								case CylinderType.E_:
								case CylinderType.EM:
								case CylinderType.EE:
								case CylinderType.ME:
									return true;
								default:
									return false;
							}
						}

						return false;
					}
				default:
					return false;
			}
		}
	}
}
