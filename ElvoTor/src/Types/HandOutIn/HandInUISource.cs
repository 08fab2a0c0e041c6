/*
 * Places a hand-in can start from. The numbers match HandOutUISource one for one, and only 4 has a
 * different name.
 */
namespace ElvoTor.Types.HandOutIn;

public enum HandInUISource
{
    None                        = 0,
    KeyListContextOptions       = 1,
    LockchartKeyListContextOptions = 2,
    CKeyListContextOptions      = 3,
    HandInInPage                = 4,
    VisitorListContextOptions   = 5,
    EmployeeListContextOptions  = 6
}
