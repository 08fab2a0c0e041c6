/*
 * Values are explicit and sparse, with None at 0, so casting any other integer yields an unnamed
 * value.
 */
namespace ElvoTor.Managers.Logs.Types
{
    public enum LogBusinessEntityFCode
    {
        None = 0,
        CKey = 35,
        NormalKey = 65,
        DynamicKey = 67,
        NormalLock = 97
    }
}
