/*
 * Kinds of keys in a possession list, splitting CKeys into normal, master and submaster entries.
 */
namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    public enum KeysInPossessionListItemType
    {
        None,
        NormalCKey,
        MasterCKey,
        SubmasterCKey,
        MechanicalKey,
        ElectronicKey
    }
}
