/*
 * Allows the marking cell of a key list row to be edited only for key line or mechanical key rows
 * whose underlying item was created manually. Electronic key rows, other row types and null data
 * return false.
 */
using ElvoTor.CLIQApi;

namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
    public class KeyMarkingCellEditionHandler : ICellEditionHandler
    {

        public bool CanShowEditor(object? data, int fieldID)
        {
            if (data == null)
                return false;

            // Throws InvalidCastException for data that is not a key list adapter; the switch on
            // ItemType then casts to the matching subtype.
            var KeyItem = (DataModel.Lists.KeyList.KeyListItemAdapter)data;

            switch (KeyItem.ID.ItemType)
            {
                case DataModel.Lists.KeyList.KeyListItemType.KeyLine:
                    {
                        var d = (DataModel.Lists.KeyList.KeyListItemKeyLineAdapter)data;
                        if (d.UnderlyingKeyLine.CreationMode == Types.Keys.KeyCreationMode.Manually)
                            return true;
                        break;
                    }
                case DataModel.Lists.KeyList.KeyListItemType.MechanicalKey:
                    {
                        var d = (DataModel.Lists.KeyList.KeyListItemMechanicalKeyAdapter)data;
                        if (d.UnderlyingMechanicalKey.CreationMode == Types.Keys.KeyCreationMode.Manually)
                            return true;
                        break;
                    }
            }

            // Unlike the alternative-marking handler, no configuration setting can enable editing
            // here.
            return false;
        }
    }
}
