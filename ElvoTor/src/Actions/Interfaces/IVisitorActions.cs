/*
 * Declares visitor menu, card and new-card views, and create, delete, activate and deactivate
 * operations on a Person. Implementations are disposable.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using System;

namespace ElvoTor.Actions.Interfaces
{
    public interface IVisitorActions : IActionsBase, IDisposable
    {
        void ShowContextMenu();
        void ShowCard();
        void ShowNewCard();
        void CreateVisitor(Person visitor);
        void DeleteVisitor(Person visitor);
        void ActivateVisitor(Person visitor);
        void DeactivateVisitor(Person visitor);
    }
}
