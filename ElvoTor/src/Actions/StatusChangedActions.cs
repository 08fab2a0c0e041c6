using System;
using ElvoTor.DataModel;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Services;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Keys;
using System.Globalization;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils.DateAndTimes;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Keeps a history of status changes inside a single notes string, using tag markers, and turns
    /// that string into display text in the current language.
    /// </summary>
    public class StatusChangedActions : IStatusChangedActions
    {
        #region Private Attributes
        private ILanguageManager? _languageManager = null;
        #endregion

        #region SINGLETON Pattern
        public StatusChangedActions()
        {

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Resolved lazily on first use; it is needed only when statuses are translated for
        /// display.
        /// </summary>
        private ILanguageManager _LanguageManager
        {
            get
            {
                if(_languageManager == null)
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();

                return _languageManager;
            }
        }

        /// <summary>
        /// Appends one entry in the form "&lt;date tag&gt; &lt;status tag&gt;", then a newline and
        /// the reason. A blank line separates it from any earlier entries. The timestamp comes from
        /// DateTime.Now, not from the dateTime argument.
        /// </summary>
        private String GetNewStatusChangedNotes(String statusChangedNotes, DateTime dateTime, KeyStatus newStatus, String reason)
        {
            // Notes that are null or only white space get no leading blank line, so the first
            // entry starts at the very beginning of the string.
            if (AreStatusChangedNotesEmpty(statusChangedNotes) == false)
            {
                statusChangedNotes += Environment.NewLine;
                statusChangedNotes += Environment.NewLine;
            }

            statusChangedNotes += BuildStatusChangedNotesDateText(DateTime.Now);
            statusChangedNotes += " ";
            statusChangedNotes += BuildStatusChangedNotesStatus(newStatus);
            statusChangedNotes += Environment.NewLine;
            statusChangedNotes += reason;

            return statusChangedNotes;
        }

        /// <summary>
        /// Same entry layout as the KeyStatus overload.
        /// </summary>
        private String GetNewStatusChangedNotes(String statusChangedNotes, DateTime dateTime, CKeyStatus newStatus, String reason)
        {
            if (AreStatusChangedNotesEmpty(statusChangedNotes) == false)
            {
                statusChangedNotes += Environment.NewLine;
                statusChangedNotes += Environment.NewLine;
            }

            statusChangedNotes += BuildStatusChangedNotesDateText(DateTime.Now);
            statusChangedNotes += " ";
            statusChangedNotes += BuildStatusChangedNotesStatus(newStatus);
            statusChangedNotes += Environment.NewLine;
            statusChangedNotes += reason;

            return statusChangedNotes;
        }

        /// <summary>
        /// Same entry layout as the KeyStatus overload.
        /// </summary>
        private String GetNewStatusChangedNotes(String statusChangedNotes, DateTime dateTime, CylinderStatus newStatus, String reason)
        {
            if (AreStatusChangedNotesEmpty(statusChangedNotes) == false)
            {
                statusChangedNotes += Environment.NewLine;
                statusChangedNotes += Environment.NewLine;
            }

            statusChangedNotes += BuildStatusChangedNotesDateText(DateTime.Now);
            statusChangedNotes += " ";
            statusChangedNotes += BuildStatusChangedNotesStatus(newStatus);
            statusChangedNotes += Environment.NewLine;
            statusChangedNotes += reason;

            return statusChangedNotes;
        }

        /// <summary>
        /// The stored date is culture-neutral text wrapped in the &lt;Notes&gt; markers. It is
        /// localised only when BuildStatusChangedNotes renders it.
        /// </summary>
        private String BuildStatusChangedNotesDateText(DateTime dateTime)
        {
            return "<Notes>" + BuildStatusChangedNotesDateTextTranslated(dateTime) + "</Notes>";
        }

        /// <summary>
        /// Stores a language-neutral marker, not translated text, so the notes can be shown later
        /// in any language. HandedOut is stored as &lt;InUse&gt;. Any other value leaves an empty
        /// marker.
        /// </summary>
        private String BuildStatusChangedNotesStatus(KeyStatus keyStatus)
        {
            String keyStatusText = "";
            switch (keyStatus)
            {
                case KeyStatus.Broken:
                    keyStatusText = "<Broken>";
                    break;
                case KeyStatus.Lost:
                    keyStatusText = "<Lost>";
                    break;
                case KeyStatus.InStock:
                    keyStatusText = "<InStock>";
                    break;
                case KeyStatus.HandedOut:
                    keyStatusText = "<InUse>";
                    break;
            }

            return "<Status>" + keyStatusText + "</Notes>";
        }

        /// <summary>
        /// CKeyStatus has no in-use marker here. Values other than Broken, Lost and InStock give an
        /// empty marker.
        /// </summary>
        private String BuildStatusChangedNotesStatus(CKeyStatus keyStatus)
        {
            String keyStatusText = "";
            switch (keyStatus)
            {
                case CKeyStatus.Broken:
                    keyStatusText = "<Broken>";
                    break;
                case CKeyStatus.Lost:
                    keyStatusText = "<Lost>";
                    break;
                case CKeyStatus.InStock:
                    keyStatusText = "<InStock>";
                    break;
            }

            return "<Status>" + keyStatusText + "</Notes>";
        }

        /// <summary>
        /// Same mapping as CKeyStatus: Broken, Lost and InStock only.
        /// </summary>
        private String BuildStatusChangedNotesStatus(CylinderStatus keyStatus)
        {
            String keyStatusText = "";
            switch (keyStatus)
            {
                case CylinderStatus.Broken:
                    keyStatusText = "<Broken>";
                    break;
                case CylinderStatus.Lost:
                    keyStatusText = "<Lost>";
                    break;
                case CylinderStatus.InStock:
                    keyStatusText = "<InStock>";
                    break;
            }

            return "<Status>" + keyStatusText + "</Notes>";
        }

        /// <summary>
        /// Fixed-width text: a four-digit year, then month and day, a hyphen, then hour and minute.
        /// "0#" pads single digits, so 5 becomes "05". ReplaceNextStatusChangedDate reads the parts
        /// back by position.
        /// </summary>
        private String BuildStatusChangedNotesDateTextTranslated(DateTime newDateTime)
        {
            String result = "";
            result += newDateTime.Year.ToString(CultureInfo.InvariantCulture);
            // The year uses the invariant culture, but these two-digit parts use the current
            // culture's formatting.
            result += newDateTime.Month.ToString("0#");
            result += newDateTime.Day.ToString("0#");
            result += "-";
            result += newDateTime.Hour.ToString("0#");
            result += newDateTime.Minute.ToString("0#");
            return result;
        }


        /// <summary>
        /// Replaces each date marker in turn. The loop ends only when IndexOf finds no more
        /// "&lt;Notes&gt;", so each replacement must remove the marker it found.
        /// </summary>
        private String ChangeStatusChangedNotesDates(String statusChangedNotes)
        {
            // Null or blank notes are returned unchanged.
            if (AreStatusChangedNotesEmpty(statusChangedNotes))
            {
                return statusChangedNotes;
            }

            String result = statusChangedNotes;

            int index = 0;
            while (index != -1)
            {
                index = result.IndexOf(("<Notes>"));
                if (index == -1)
                {
                    break;
                }
                result = ReplaceNextStatusChangedDate(result, index);
            }

            return result;
        }

        /// <summary>
        /// Reads the year, month, day, hour and minute back from fixed offsets, matching the layout
        /// written by BuildStatusChangedNotesDateTextTranslated. The text before the marker is
        /// kept, and everything from startIndex + 28 onward is appended after the formatted date.
        /// </summary>
        private String ReplaceNextStatusChangedDate(String statusChangedNotes, int startIndex)
        {
            String replacedString = statusChangedNotes.Substring(0, startIndex);
            String someText = GetNextStatusChangedValue(statusChangedNotes, startIndex);
            int year = Int32.Parse(someText.Substring(0, 4));
            int month = Int32.Parse(someText.Substring(4, 2));
            int day = Int32.Parse(someText.Substring(6, 2));
            int hour = Int32.Parse(someText.Substring(9, 2));
            int minute = Int32.Parse(someText.Substring(11, 2));
            // Seconds are always zero because the stored text holds only minutes.
            DateTime dateOfStatus = new DateTime(year, month, day, hour, minute, 0);
            // The date is re-rendered through DateAndTimeUtils for display.
            String newDateText = new DateAndTimeUtils().PrintDateAndShortTime(dateOfStatus);
            String remainingString = statusChangedNotes.Substring(startIndex + 28);
            return replacedString + newDateText + remainingString;
        }

        /// <summary>
        /// Runs after the dates have been replaced, within BuildStatusChangedNotes. It loops until
        /// no "&lt;Status&gt;" remains.
        /// </summary>
        private String ChangeStatusChangedNotesStatus(String statusChangedNotes)
        {
            if (AreStatusChangedNotesEmpty(statusChangedNotes))
            {
                return statusChangedNotes;
            }

            String result = statusChangedNotes;

            int index = 0;
            while (index != -1)
            {
                index = result.IndexOf(("<Status>"));
                if (index == -1)
                {
                    break;
                }
                result = ReplaceNextStatusChangedStatus(result, index);
            }

            return result;
        }

        /// <summary>
        /// Maps each stored marker to the language entry for that status. A marker not listed
        /// becomes an empty string.
        /// </summary>
        private String ReplaceNextStatusChangedStatus(String statusChangedNotes, int startIndex)
        {
            String replacedString = statusChangedNotes.Substring(0, startIndex);
            String keyStatusInText = GetNextStatusChangedValue(statusChangedNotes, startIndex);
            String keyStatusTranslated = "";
            if (keyStatusInText == "<Broken")
            {
                keyStatusTranslated = _LanguageManager["ChangeKeyStatusDialog_BrokenText"];
            }
            if (keyStatusInText == "<Lost")
            {
                keyStatusTranslated = _LanguageManager["ChangeKeyStatusDialog_LostText"];
            }
            if (keyStatusInText == "<InStock")
            {
                keyStatusTranslated = _LanguageManager["ChangeKeyStatusDialog_InStockText"];
            }
            if (keyStatusInText == "<InUse")
            {
                keyStatusTranslated = _LanguageManager["ChangeKeyStatusDialog_InUseText"];
            }
            // The text before the marker is kept, and everything after the closing tag is
            // appended after the translated status.
            String remainingString = statusChangedNotes.Substring(statusChangedNotes.IndexOf("</Notes>", startIndex) + 8);
            return replacedString + keyStatusTranslated + remainingString;
        }

        private String GetNextStatusChangedValue(String statusChangedNotes, int startIndex)
        {
            String result = "";
            // Starts scanning just past the opening tag at the marker position and collects
            // characters up to the next '>'.
            startIndex = statusChangedNotes.IndexOf('>', startIndex) + 1;   // For skipping the opening tag.
            while (true)
            {
                // If no '>' follows, the indexer runs past the end of the string and throws.
                if (statusChangedNotes[startIndex] == '>')
                {
                    break;
                }
                result += statusChangedNotes[startIndex];
                startIndex++;
            }
            return result;
        }

        #endregion


        #region Interface Methods
        /// <summary>
        /// Add a new status change in the notes string of the key.
        /// </summary>
        /// <param name="electronicKey">
        /// The key to change.
        /// </param>
        /// <param name="dateTime">
        /// The datetime of the new status.
        /// </param>
        /// <param name="newStatus">
        /// The new status.
        /// </param>
        /// <param name="reason">
        /// The reason of the new status.
        /// </param>
        public void AddStatusChange(ElectronicKey electronicKey, DateTime dateTime, KeyStatus newStatus, String reason)
        {
            // The notes property is overwritten with the old notes plus the new entry. Callers
            // must persist the entity themselves.
            electronicKey.StatusChangedNotes = GetNewStatusChangedNotes(electronicKey.StatusChangedNotes, dateTime, newStatus, reason);
        }

        /// <summary>
        /// Add a new status change in the notes string of the key.
        /// </summary>
        /// <param name="mechanicalKey">
        /// The key to change.
        /// </param>
        /// <param name="dateTime">
        /// The datetime of the new status.
        /// </param>
        /// <param name="newStatus">
        /// The new status.
        /// </param>
        /// <param name="reason">
        /// The reason of the new status.
        /// </param>
        public void AddStatusChange(MechanicalKey mechanicalKey, DateTime dateTime, KeyStatus newStatus, String reason)
        {
            mechanicalKey.StatusChangedNotes = GetNewStatusChangedNotes(mechanicalKey.StatusChangedNotes, dateTime, newStatus, reason);
        }

        /// <summary>
        /// Add a new status change in the notes string of the key.
        /// </summary>
        /// <param name="cKey">
        /// The key to change.
        /// </param>
        /// <param name="dateTime">
        /// The datetime of the new status.
        /// </param>
        /// <param name="newStatus">
        /// The new status.
        /// </param>
        /// <param name="reason">
        /// The reason of the new status.
        /// </param>
        public void AddStatusChange(CKey cKey, DateTime dateTime, CKeyStatus newStatus, String reason)
        {
            cKey.StatusChangedNotes = GetNewStatusChangedNotes(cKey.StatusChangedNotes, dateTime, newStatus, reason);
        }

        /// <summary>
        /// Add a new status change in the notes string of the cylinder.
        /// </summary>
        /// <param name="cylinder">
        /// The cylinder to change.
        /// </param>
        /// <param name="dateTime">
        /// The datetime of the new status.
        /// </param>
        /// <param name="newStatus">
        /// The new status.
        /// </param>
        /// <param name="reason">
        /// The reason of the new status.
        /// </param>
        public void AddStatusChange(Cylinder cylinder, DateTime dateTime, CylinderStatus newStatus, String reason)
        {
            cylinder.StatusChangedNotes = GetNewStatusChangedNotes(cylinder.StatusChangedNotes, dateTime, newStatus, reason);
        }

        /// <summary>
        /// Changes the status changed notes translated to a language. 
        /// </summary>
        /// <param name="statusChangedNotes">
        /// A string with status changed notes.
        /// </param>
        /// <returns>
        /// A string with status changed notes translated to a language.
        /// </returns>
        public String BuildStatusChangedNotes(String statusChangedNotes)
        {
            // Dates are converted first, then statuses. Both steps return null or blank input
            // unchanged.
            String result = ChangeStatusChangedNotesDates(statusChangedNotes);
            result = ChangeStatusChangedNotesStatus(result);
            return result;
        }

        /// <summary>
        /// Check a string is null or white spaces.
        /// </summary>
        /// <param name="statusChangedNotes">
        /// A string with status changed notes.
        /// </param>
        /// <returns>
        /// {true} if statusChangedNotes string is null or white spaces.
        /// {false} otherwise.
        /// </returns>
        public Boolean AreStatusChangedNotesEmpty(String statusChangedNotes)
        {
            // Checking null first keeps Trim from being called on a null reference.
            if (statusChangedNotes == null)
                return true;
            else if (String.IsNullOrEmpty(statusChangedNotes.Trim()))
                return true;
            else
                return false;
        }
        #endregion
    }
}
