/*
 * Kinds of rows in a key list, covering key lines, key groups, mechanical, electronic and CKey
 * entries.
 */
namespace ElvoTor.DataModel.Lists.KeyList
{
    public enum KeyListItemType
    {
        None,
        KeyLine,
        MechanicalKey,
        KeyGroup,
        ElectronicKey,
        CKey
    }
}
