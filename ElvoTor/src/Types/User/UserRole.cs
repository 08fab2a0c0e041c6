/*
 * User roles: None, then 1 to 4, with Administrator last at 4.
 */
namespace ElvoTor.Types.User
{
    public enum UserRole
    {
        None        = 0,
        Supervisor  = 1,
        Approver    = 2,
        User        = 3,
        Administrator = 4
    }
}
