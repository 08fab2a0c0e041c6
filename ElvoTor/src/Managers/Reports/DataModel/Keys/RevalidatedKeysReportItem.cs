/*
 * Turns one revalidated key notification into a report row of display strings: the key name and
 * marking, the key holder's complete name and the revalidation date formatted as text.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.ValueConverters.DateAndTime;
using System;

namespace ElvoTor.Managers.Reports.DataModel.Keys
{
    /// <summary>
    /// Report item for revalidated keys
    /// </summary>
    public class RevalidatedKeysReportItem
    {
        string keyName = "";
        string keyMarking = "";
        string keyHolderFullName = "";
        string dateOfRevalidation = "";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="notification"></param>
        public RevalidatedKeysReportItem(RevalidatedKeyNotification notification)
        {
            // Looks up the holder by the key's IDKeyHolder within the currently selected system,
            // so the service locator and the program context must be set up before any row is
            // built.
            Person keyHolder = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(ProgramContext.Current.System.CurrentSystem.ID, notification.Key.IDKeyHolder);

            KeyName = notification.Key.Name;
            KeyMarking = notification.Key.Marking;
            KeyHolderFullName = new PersonUtils().GetPersonCompleteName(keyHolder);
            // The converter is called outside data binding, so target type, parameter and culture
            // are passed as null and the object result is cast back to string.
            DateOfRevalidation = (string)new DateTimeToStringConverter().Convert(notification.DateOfRevalidation, null, null, null);
        }

        public string KeyName { get => keyName; set { if (keyName == value) { return; } keyName = value; } }
        public string KeyMarking { get => keyMarking; set { if (keyMarking == value) { return; } keyMarking = value; } }
        public string KeyHolderFullName { get => keyHolderFullName; set { if (keyHolderFullName == value) { return; } keyHolderFullName = value; } }
        public string DateOfRevalidation { get => dateOfRevalidation; set { if (dateOfRevalidation == value) { return; } dateOfRevalidation = value; } }
    }
}
