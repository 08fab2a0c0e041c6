/*
 * States of a C-key. None, value 0, means unset.
 */
namespace ElvoTor.Types.CKeys
{
    public enum CKeyStatus
    {
        None,

        InStock,
        HandedOut,
        Lost,
        Broken,
        Locked,
        Disabled,
        Planned
    }
}
