/*
 * Allows the colour cell of a cylinder list row to be edited only when the row's cylinder, single
 * or grouped, was created manually. Null data and every other case return false.
 */
using ElvoTor.CLIQApi;

namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
    public class CylinderColorCellEditionHandler : ICellEditionHandler
    {
        public bool CanShowEditor(object? data, int fieldID)
        {
            if (data == null)
                return false;

            // This cast to the base adapter throws for data that is not an adapter; the switch
            // then picks the matching subtype cast so UnderlyingCylinder can be read.
            var CylinderItem = (DataModel.Lists.CylinderList.CylinderListItemAdapter)data;

            switch (CylinderItem.ID.ItemType)
            {
                case DataModel.Lists.CylinderList.CylinderListItemType.Cylinder:
                    {
                        var d = (DataModel.Lists.CylinderList.CylinderListItemCylinderAdapter)data;
                        if (d.UnderlyingCylinder.CreationMode == Types.Cylinders.CylinderCreationMode.Manually)
                            return true;
                        // The break falls through to the final false without consulting any
                        // configuration, unlike the alternative-marking handler.
                        break;
                    }
                case DataModel.Lists.CylinderList.CylinderListItemType.CylinderGrouped:
                    {
                        var d = (DataModel.Lists.CylinderList.CylinderListItemCylinderGroupedAdapter)data;
                        if (d.UnderlyingCylinder.CreationMode == Types.Cylinders.CylinderCreationMode.Manually)
                            return true;
                        break;
                    }
            }

            return false;
        }
    }
}
