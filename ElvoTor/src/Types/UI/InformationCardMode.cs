/*
 * Information card modes; 0 is Edit, so an unset mode means edit.
 */
namespace ElvoTor.Types.UI
{
    public enum InformationCardMode
    {
        Edit = 0,
        Create = 1
    }
}
