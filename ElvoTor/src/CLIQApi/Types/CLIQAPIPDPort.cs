/*
 * Device port codes with explicit values 1, 2, 3 and 5; no member has value 4.
 */
namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Port
    /// </summary>
    public enum CLIQAPIPDPort : int
    {
        SystemKey = 0x01,
        Key = 0x02,
        Cylinder = 0x03,
        PD = 0x05
    }
}
