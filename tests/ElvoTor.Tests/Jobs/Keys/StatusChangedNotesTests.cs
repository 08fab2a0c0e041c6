using System;
using ElvoTor.Actions;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DateAndTimes;
using Xunit;

namespace ElvoTor.Tests.Jobs.Keys
{
    // The status history a key or cylinder card shows: the stored notes with their date and status
    // markers, rendered in the current language.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class StatusChangedNotesTests
    {
        [Fact]
        public void StoredEntriesShowTheirDateAndTranslatedStatus()
        {
            using (var services = new Registered())
            {
                services.Fake<ILocationManager>();
                services.Fake<IConfigurationService>().On["get_Configuration"] = a => new Configuration();
                services.Fake<ILanguageManager>().On["get_Item"] = a => "~" + a[0];
                string notes = "<Notes>20240305-0907</Notes> <Status><Broken></Notes>" + Environment.NewLine + "Dropped"
                    + Environment.NewLine + Environment.NewLine
                    + "<Notes>20241130-1745</Notes> <Status><InStock></Notes>" + Environment.NewLine + "Repaired";
                var dates = new DateAndTimeUtils();

                string shown = new StatusChangedActions().BuildStatusChangedNotes(notes);

                Assert.Equal(dates.PrintDateAndShortTime(new DateTime(2024, 3, 5, 9, 7, 0)) + " ~ChangeKeyStatusDialog_BrokenText" + Environment.NewLine + "Dropped"
                    + Environment.NewLine + Environment.NewLine
                    + dates.PrintDateAndShortTime(new DateTime(2024, 11, 30, 17, 45, 0)) + " ~ChangeKeyStatusDialog_InStockText" + Environment.NewLine + "Repaired", shown);
            }
        }
    }
}
