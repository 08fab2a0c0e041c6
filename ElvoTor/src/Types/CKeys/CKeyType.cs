/*
 * Roles a C-key can have. None is 0.
 */
namespace ElvoTor.Types.CKeys
{
    public enum CKeyType
    {
        None,

        Master,
        Replacement,
        SubMaster,
        Normal,
        OldMaster,
        MasterLocalFunction
    }
}
