/*
 * Decides whether a cylinder list cell may open its editor for field 209 or 210, using the same
 * rules for single and grouped cylinder rows. Field 209 checks programmed mode A and field 210
 * checks mode B. The matching mode must be Functional, and the cylinder type must be one of the
 * three listed for that field. A null row, a null cylinder, any other row kind or any other field
 * gives false.
 */
using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
	public class CylinderFirmwareVersionCellEditionHandler : ICellEditionHandler
	{
		public CylinderFirmwareVersionCellEditionHandler()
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
				case CylinderListItemType.Cylinder:
					{
						var cylinder = ((CylinderListItemCylinderAdapter)data).UnderlyingCylinder;
						if (cylinder == null)
						{
							return false;
						}

						if (fieldID == 209)
						{
							if (cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional)
							{
								return false;
							}

							var type = cylinder.Type;

							switch (type)
							{
								// For field 209, only the types E_, EM and EE qualify.
								case CylinderType.E_:
								case CylinderType.EM:
								case CylinderType.EE:
									return true;
								default:
									return false;
							}
						}
						else if (fieldID == 210)
						{
							// Field 210 mirrors 209 but uses mode B and the types ME, EE and _E.
							// EE is the only type both fields accept, so an EE cylinder with only
							// mode A Functional can be edited in 209 but not in 210.
							if (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional)
							{
								return false;
							}

							var type = cylinder.Type;

							switch (type)
							{
								case CylinderType.ME:
								case CylinderType.EE:
								case CylinderType._E:
									return true;
								default:
									return false;
							}
						}

						// Reached for any fieldID other than 209 and 210, whatever the cylinder's
						// type or modes.
						return false;
					}
				case CylinderListItemType.CylinderGrouped:
					{
						var cylinder = ((CylinderListItemCylinderAdapter)data).UnderlyingCylinder;
						if (cylinder == null)
						{
							return false;
						}

						if (fieldID == 209)
						{
							if (cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional)
							{
								return false;
							}

							var type = cylinder.Type;

							switch (type)
							{
								case CylinderType.E_:
								case CylinderType.EM:
								case CylinderType.EE:
									return true;
								default:
									return false;
							}
						}
						else if (fieldID == 210)
						{
							if (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional)
							{
								return false;
							}

							var type = cylinder.Type;

							switch (type)
							{
								case CylinderType.ME:
								case CylinderType.EE:
								case CylinderType._E:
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
