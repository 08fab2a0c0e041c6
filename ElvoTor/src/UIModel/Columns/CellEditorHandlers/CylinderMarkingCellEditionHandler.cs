/*
 * Allows the marking cell of a cylinder list row to be edited only when the cylinder behind a
 * Cylinder or CylinderGrouped row was created manually. Null data and other row types return
 * false.
 */
using ElvoTor.CLIQApi;

namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
    public class CylinderMarkingCellEditionHandler : ICellEditionHandler
    {

        public bool CanShowEditor(object? data, int fieldID)
        {
            if (data == null)
                return false;

            // ID.ItemType selects the branch; an argument that is not an adapter makes this cast
            // throw.
            var CylinderItem = (DataModel.Lists.CylinderList.CylinderListItemAdapter)data;

            switch (CylinderItem.ID.ItemType)
            {
                case DataModel.Lists.CylinderList.CylinderListItemType.Cylinder:
                    {
                        var d = (DataModel.Lists.CylinderList.CylinderListItemCylinderAdapter)data;
                        if (d.UnderlyingCylinder.CreationMode == Types.Cylinders.CylinderCreationMode.Manually)
                            return true;
                        break;
                    }
                case DataModel.Lists.CylinderList.CylinderListItemType.CylinderGrouped:
                    {
                        var d = (DataModel.Lists.CylinderList.CylinderListItemCylinderAdapter)data;
                        if (d.UnderlyingCylinder.CreationMode == Types.Cylinders.CylinderCreationMode.Manually)
                            return true;
                        break;
                    }
            }

            // No configuration setting can open this editor, so any cylinder that was not created
            // manually ends here.
            return false;
        }
    }
}
