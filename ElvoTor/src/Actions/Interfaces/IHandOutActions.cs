/*
 * Declares hand-out operations for C-keys, mechanical keys and electronic keys, plus the selection
 * dialogs that feed them. Each key kind has a create method and an edit method, both taking a
 * HandOut and returning a bool.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using System;

namespace ElvoTor.Actions.Interfaces
{
    public interface IHandOutActions
    {
        HandOut CreateDefaultMasterCKeyHandOut(int idSystem, int idCKey);
        bool HandOutCKey(HandOut handOut);
        bool EditHandOutCKey(HandOut handOut);
        bool HandOutMechanicalKey(HandOut handOut, bool silence = false);
        bool EditHandOutMechanicalKey(HandOut handOut);
        /// <summary>
        /// Electronic keys also take a schedule mode with untyped schedule data, a validity mode
        /// with an optional from/to range, and a key-inserted flag. The silence flag defaults to
        /// false.
        /// </summary>
        bool HandOutElectronicKey(HandOut handOut, KeyScheduleMode keyScheduleMode, object scheduleData, KeyValidityMode keyValidityMode, DateTime? validityFrom, DateTime? validityTo, bool keyInserted, bool silence = false);
        bool EditHandOutElectronicKey(HandOut handOut, KeyScheduleMode keyScheduleMode, object scheduleData, KeyValidityMode keyValidityMode, DateTime? validityFrom, DateTime? validityTo, bool keyInserted);
        void ShowSelectHandOutCKeyList();
        void ShowSelectHandOutKeyList();
        void ShowSelectPerson(HandOutKeyType keyType);
        void ShowSelectHandOutTextTemplateList();
        void ShowChangeKeyAccesses();
    }
}
