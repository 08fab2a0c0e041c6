/*
 * Places a hand-out can start from. The numbers match HandInUISource, so one value names the same
 * source in both.
 */
namespace ElvoTor.Types.HandOutIn;

public enum HandOutUISource
{
    None                        = 0,
    KeyListContextOptions       = 1,
    LockchartKeyListContextOptions = 2,
    CKeyListContextOptions      = 3,
    HandOutInPage               = 4,
    VisitorListContextOptions   = 5,
    EmployeeListContextOptions  = 6
}
