/*
 * Holds one key row for an access view. The three names start empty and IDKey starts at 0. Status,
 * ItemType and Side start at the None value of their enums until set.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;

namespace ElvoTor.UIModel.KeyPersonAccesses;

public class KeyPersonAccessItem
{
    public KeyPersonAccessItem()
    {
        KeyName = "";
        KeyMark = "";
        KeyHolderName = "";
        IDKey = 0;
        Status = KeyStatus.None;
        ItemType = KeyListItemType.None;
        Side = CylinderSide.None;
    }

    public int IDKey { get; set; }
    public string KeyName { get; set; }
    public string KeyMark { get; set; }
    public string KeyHolderName { get; set; }
    public KeyStatus Status { get; set; }
    public KeyListItemType ItemType { get; set; }
    public CylinderSide Side { get; set; }
}
