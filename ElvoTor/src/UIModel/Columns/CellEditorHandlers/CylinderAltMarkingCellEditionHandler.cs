/*
 * Decides whether the alternative-marking cell of a cylinder list row may be edited. Rows for
 * manually created cylinders, single or grouped, are always editable. Other cylinder rows follow
 * the AllowEditingAlternativeMarkings setting, and any other row type or null data is not
 * editable.
 */
using ElvoTor.CLIQApi;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
    public class CylinderAltMarkingCellEditionHandler : ICellEditionHandler
    {
        static private Services.Interfaces.IConfigurationService? _config;
        /// <summary>
        /// Resolved from ServiceLocator on first use and cached in a static field, so every
        /// instance shares one configuration service and later reads skip the lookup.
        /// </summary>
        static private Services.Interfaces.IConfigurationService Config => _config ??= ServiceLocator.Current.GetService<Services.Interfaces.IConfigurationService>();

        public bool CanShowEditor(object? data, int fieldID)
        {
            if (data == null)
                return false;

            // Throws InvalidCastException if the grid passes anything other than a cylinder list
            // adapter.
            var CylinderItem = (DataModel.Lists.CylinderList.CylinderListItemAdapter)data;

            switch (CylinderItem.ID.ItemType)
            {
                case DataModel.Lists.CylinderList.CylinderListItemType.Cylinder:
                    {
                        var d = (DataModel.Lists.CylinderList.CylinderListItemCylinderAdapter)data;
                        if (d.UnderlyingCylinder.CreationMode == Types.Cylinders.CylinderCreationMode.Manually)
                            return true;

                        // Example: a cylinder row not created manually yields false while the
                        // setting is off and true once it is on.
                        return Config.Configuration.Other.AllowEditingAlternativeMarkings;
                    }
                case DataModel.Lists.CylinderList.CylinderListItemType.CylinderGrouped:
                    {
                        var d = (DataModel.Lists.CylinderList.CylinderListItemCylinderGroupedAdapter)data;
                        if (d.UnderlyingCylinder.CreationMode == Types.Cylinders.CylinderCreationMode.Manually)
                            return true;

                        return Config.Configuration.Other.AllowEditingAlternativeMarkings;
                    }
            }

            return false;
        }
    }
}
