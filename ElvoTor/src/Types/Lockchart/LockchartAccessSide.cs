/*
 * Which cylinder side an access covers; Both is 3, the bitwise OR of A (1) and B (2).
 */
namespace ElvoTor.Types.Lockchart
{
    public enum LockchartAccessSide
    {
        None = 0,
        A = 1,
        B = 2,
        Both = 3
    }
}
