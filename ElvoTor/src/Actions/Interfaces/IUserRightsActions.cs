/*
 * Declares edit-right and view-right checks for a right item type; showMessage defaults to false.
 */
using ElvoTor.Types.UserRights;

namespace ElvoTor.Actions.Interfaces
{
    public interface IUserRightsActions
    {
        bool CheckEditUserRight(UserRightItemType userRightItemType, bool showMessage = false);
        bool CheckViewUserRight(UserRightItemType userRightItemType, bool showMessage = false);
    }
}
