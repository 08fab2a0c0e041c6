/*
 * Declares status-change records for electronic keys, mechanical keys, C-keys and cylinders, each
 * with its own status enum, a time and a reason. It also declares helpers that build a
 * status-changed notes string and test whether one is empty.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using System;

namespace ElvoTor.Actions.Interfaces
{
    public interface IStatusChangedActions
    {
        void AddStatusChange(ElectronicKey electronicKey, DateTime dateTime, KeyStatus newStatus, string reason);

        void AddStatusChange(MechanicalKey mechanicalKey, DateTime dateTime, KeyStatus newStatus, string reason);

        void AddStatusChange(CKey cKey, DateTime dateTime, CKeyStatus newStatus, string reason);

        void AddStatusChange(Cylinder cylinder, DateTime dateTime, CylinderStatus newStatus, string reason);

        string BuildStatusChangedNotes(string statusChangedNotes);

        bool AreStatusChangedNotesEmpty(string statusChangedNotes);
    }
}
