/*
 * Decides whether the alternative-marking cell of a key list row may be edited. Key line and
 * mechanical key rows are editable when created manually and otherwise follow
 * AllowEditingAlternativeMarkings. Electronic key rows follow that setting alone, and null data or
 * any other row type gives false.
 */
using ElvoTor.CLIQApi;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
    public class KeyAltMarkingCellEditionHandler : ICellEditionHandler
    {
        static private Services.Interfaces.IConfigurationService? _config;
        /// <summary>
        /// Fetched lazily from ServiceLocator the first time it is needed and cached in a static
        /// field shared by all instances.
        /// </summary>
        static private Services.Interfaces.IConfigurationService Config => _config ??= ServiceLocator.Current.GetService<Services.Interfaces.IConfigurationService>();
        public bool CanShowEditor(object? data, int fieldID)
        {
            if (data == null)
                return false;

            // Throws InvalidCastException for data that is not a key list adapter.
            var KeyItem = (DataModel.Lists.KeyList.KeyListItemAdapter)data;

            switch (KeyItem.ID.ItemType)
            {
                case DataModel.Lists.KeyList.KeyListItemType.KeyLine:
                    {
                        var d = (DataModel.Lists.KeyList.KeyListItemKeyLineAdapter)data;
                        if (d.UnderlyingKeyLine.CreationMode == Types.Keys.KeyCreationMode.Manually)
                            return true;

                        return Config.Configuration.Other.AllowEditingAlternativeMarkings;
                    }
                case DataModel.Lists.KeyList.KeyListItemType.MechanicalKey:
                    {
                        var d = (DataModel.Lists.KeyList.KeyListItemMechanicalKeyAdapter)data;
                        if (d.UnderlyingMechanicalKey.CreationMode == Types.Keys.KeyCreationMode.Manually)
                            return true;

                        return Config.Configuration.Other.AllowEditingAlternativeMarkings;
                    }
                // There is no creation-mode check here, so an electronic key row is editable
                // exactly when the setting is on and gives false whenever it is off.
                case DataModel.Lists.KeyList.KeyListItemType.ElectronicKey:
                    {
                        return Config.Configuration.Other.AllowEditingAlternativeMarkings;
                    }
            }

            return false;
        }
    }
}
