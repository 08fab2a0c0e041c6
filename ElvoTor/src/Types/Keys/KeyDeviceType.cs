/*
 * Key device kinds, mechanical keys included; None is 0, the default.
 */
namespace ElvoTor.Types.Keys
{
    public enum KeyDeviceType
    {
        None                     = 0,
        NormalKey                = 1,
        QuartzKey                = 2,
        DynamicKey               = 3,
        MechanicalKey            = 4
    }
}
