/*
 * Declares employee handling on a Person: card and menu, a new card, and create, delete,
 * deactivate and activate.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface IEmployeeActions : IActionsBase
    {
        void ShowContextMenu();
        void ShowCard();
        void ShowNewCard();
        void CreateEmployee(Person employee);
        void DeleteEmployee(Person employee);
        void DeactivateEmployee(Person employee);
        void ActivateEmployee(Person employee);
    }
}
