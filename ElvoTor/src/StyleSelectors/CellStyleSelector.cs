/*
 * Chooses a Telerik grid cell style from the column's Tag. As a side effect, it resizes and shifts
 * cells whose row data is a key-list or cylinder-list adapter, so that different row kinds line
 * up. The constructor's column information supplies a width that replaces the column's actual
 * width whenever the two differ. Styles are fetched from application resources by key on first use
 * and then cached in static fields shared by every instance. The user's key-list structure setting
 * is read on each call and decides some of the margins and widths.
 */
using ElvoTor.CustomControls;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Services.Interfaces;
using ElvoTor.Themes.Utils;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Columns = ElvoTor.UIModel.Columns.Columns;

namespace ElvoTor.StyleSelectors;

/// <summary>
/// pickedFieldInfo is only used for its Width, which serves as the target cell width for adapter
/// rows.
/// </summary>
public class CellStyleSelector(ColumnsInformation pickedFieldInfo) : StyleSelector
{
	/// <summary>
	/// These backing fields stay null until their property is first read. The cache is static, so
	/// it is shared across all selectors.
	/// </summary>
	private static Style _styleableText;
	private static Style _paddedCell;
	private static Style _centeredCell;
	private static Style _centeredCellControl;
	private static Style _centeredCellColumn;
	private static Style _rightAlignedCell;
	private static Style _assignmentCell;
	private static Style _brokenLostCell;
	/// <summary>
	/// Because of ??=, FindResource runs again on each access while the field is still null, for
	/// example when the resource is not a Style. FindResource throws if the key is missing.
	/// </summary>
	private static Style StyleableText => _styleableText ??= Application.Current.FindResource("gridViewCellTextStyle") as Style;
	private static Style PaddedCell => _paddedCell ??= Application.Current.FindResource("gridViewCellPaddedStyle") as Style;
	private static Style CenteredCell => _centeredCell ??= Application.Current.FindResource("gridViewCellCenteredStyle") as Style;
	private static Style CenteredCellControl => _centeredCellControl ??= Application.Current.FindResource("gridViewCellCenteredControlStyle") as Style;
	private static Style CenteredCellColumn => _centeredCellColumn ??= Application.Current.FindResource("gridViewCenteredColumnHeaderStyle") as Style;
	private static Style RightAlignedCell => _rightAlignedCell ??= Application.Current.FindResource("gridViewCellRightAlignedStyle") as Style;
	private static Style AssignmentCell => _assignmentCell ??= Application.Current.FindResource("gridViewCellAssignmentStyle") as Style;
	private static Style BrokenLostCell => _brokenLostCell ??= Application.Current.FindResource("gridViewCellBrokenLostStyle") as Style;
	/// <summary>
	/// The container must be a GridViewCell whose Column is a GridViewDataColumn; otherwise the
	/// casts below throw.
	/// </summary>
	public override Style SelectStyle(object item, DependencyObject container)
	{
		// Zero and nonzero values of this setting take different margin and width branches below.
		var keylistVisibility = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.KeyListShowStructure;
		var cell = (GridViewCell)container;
		var column = (GridViewDataColumn)cell.Column;
		var gridView = column.Parent;
		if (gridView is not CustomRadGridView)
		{
			gridView = VisualTreeHelper.GetParent(gridView);
			while (gridView is not CustomRadGridView)
			{
				if (gridView == null)
				{
					break;
				}
				gridView = VisualTreeHelper.GetParent(gridView);
			}
		}
		// The Tag is cast to the Columns enum. Columns without a Tag fall through to the text
		// style.
		if (column.Tag != null)
		{
			// Outside the key type column, key-list rows take the picked width when the column's
			// actual width differs. For example, an actual width of 120 against a picked width of
			// 100 gives a cell width of 100. Equal widths keep the actual width.
			if ((Columns)column.Tag is not Columns.KeyList_Type)
			{
				if (cell.DataContext is KeyListItemMechanicalKeyAdapter)
				{
					if (column.ActualWidth != pickedFieldInfo.Width)
					{
						cell.Width = pickedFieldInfo.Width;
					}
					else
					{
						cell.Width = column.ActualWidth;
					}

					// Shifting 20 left while adding 20 on the right moves the cell without
					// changing its layout width.
					cell.Margin = new Thickness(-20, 0, 20, 0);
				}
				if (cell.DataContext is KeyListItemKeyGroupAdapter)
				{
					if (column.ActualWidth != pickedFieldInfo.Width)
					{
						cell.Width = pickedFieldInfo.Width;
					}
					else
					{
						cell.Width = column.ActualWidth;
					}

					cell.Margin = new Thickness(-20, 0, 20, 0);
				}

				if (cell.DataContext is KeyListItemElectronicKeyAdapter)
				{
					if (column.ActualWidth != pickedFieldInfo.Width)
					{
						cell.Width = pickedFieldInfo.Width;
					}
					else
					{
						cell.Width = column.ActualWidth;
					}

					// Electronic key rows are shifted twice as far as mechanical keys and key
					// groups.
					cell.Margin = new Thickness(-40, 0, 40, 0);
				}
				if (cell.DataContext is KeyListItemKeyLineAdapter)
				{
					if (column.ActualWidth != pickedFieldInfo.Width)
					{
						cell.Width = pickedFieldInfo.Width;
					}
					else
					{
						cell.Width = column.ActualWidth;
					}

					cell.Margin = new Thickness(0, 0, 0, 0);
				}
			}

			// Grouped cylinder rows get the same width rule and a shift of 20, except in the
			// cylinder type column.
			if ((Columns)column.Tag is not Columns.CylinderList_Type)
			{
				if (cell.DataContext is CylinderListItemCylinderGroupedAdapter)
				{
					if (column.ActualWidth != pickedFieldInfo.Width)
					{
						cell.Width = pickedFieldInfo.Width;
					}
					else
					{
						cell.Width = column.ActualWidth;
					}

					cell.Margin = new Thickness(-20, 0, 20, 0);
				}
			}
			
			switch ((Columns)column.Tag)
			{
				case Columns.CylinderList_Type:
					// MinWidth is set again on every call for a cell in this column.
					column.MinWidth = ColumnsMinWidth.KeyTypeMinWidth;
					if (cell.DataContext is CylinderListItemCylinderGroupedAdapter)
					{
						// A column 150 wide gives a cell 130 wide, shifted 10 to the left.
						cell.Width = column.ActualWidth - 20;
						cell.Margin = new Thickness(-10, 0, 10, 0);
					}
					return PaddedCell;
				case Columns.CylinderKeyGroupList_Type:
					return PaddedCell;
				case Columns.CylinderGroupList_Type:
					return RightAlignedCell;
				case Columns.CylinderGroupList_Checked:
					return CenteredCellColumn;
				case Columns.KeyList_Type:
					column.MinWidth = ColumnsMinWidth.KeyTypeMinWidth;
					if (cell.DataContext is KeyListItemMechanicalKeyAdapter)
					{
						cell.Width = column.ActualWidth;
						cell.Width = column.ActualWidth - 20;
						if (cell.Margin != new Thickness(0))
							cell.Margin = new Thickness(0);
					}
					if (cell.DataContext is KeyListItemKeyGroupAdapter)
					{
						cell.Width = column.ActualWidth - 20;
						if (cell.Margin != new Thickness(0))
							cell.Margin = new Thickness(0);
					}
					if (cell.DataContext is KeyListItemElectronicKeyAdapter)
					{
						cell.Width = column.ActualWidth;
						// With a zero setting, electronic keys are narrowed by 40 and their margin
						// is cleared. Otherwise they keep the full column width.
						if (keylistVisibility == 0)
						{
							cell.Width = column.ActualWidth - 40;
							if (cell.Margin != new Thickness(0)) 
								cell.Margin = new Thickness(0);
						}
					}
					if (cell.DataContext is KeyListItemKeyLineAdapter)
					{
						if (column.ActualWidth != pickedFieldInfo.Width)
						{
							cell.Width = pickedFieldInfo.Width;
						}
						else
						{
							cell.Width = column.ActualWidth;
						}
					}
					return CenteredCell;
				case Columns.KeyList_HandInDateTime:
					// With a nonzero setting, the date cell is moved 5 to the right.
					if (keylistVisibility != 0)
						cell.Margin = new Thickness(5, 0, -5, 0);
					return CenteredCellControl;
				case Columns.JobCylinderList_Checked:
				case Columns.JobKeyList_Checked:
					return AssignmentCell;
				case Columns.BrokenLostCylinderList_Checked:
					return BrokenLostCell;
				case Columns.KeyList_Name:
				case Columns.KeyList_Marking:
				case Columns.KeyList_AltMarking:
				case Columns.KeyList_KeyHolderFirstName:
				case Columns.KeyList_KeyHolderLastName:
				case Columns.KeyList_Status:
				case Columns.KeyList_HandOutDateTime:
				case Columns.KeyList_DeviceType:
				case Columns.KeyList_LastDSTUpdate:
				case Columns.KeyList_ArticleNumber:
				case Columns.KeyList_KeyHolderFullName:
				case Columns.KeyList_LastRemoteUpdate:
				case Columns.KeyList_RevalidationTo:
				case Columns.KeyList_ValidityMode:
				case Columns.KeyList_ValidityFrom:
				case Columns.KeyList_ValidityTo:
				case Columns.KeyList_FirmwareVersion:
					// With a nonzero setting, any margin on these text cells is cleared.
					if (keylistVisibility != 0)
						cell.Margin = new Thickness(0, 0, 0, 0);
					return StyleableText;
				default:
					return StyleableText;
			}
		}

		return StyleableText;
	}
}
