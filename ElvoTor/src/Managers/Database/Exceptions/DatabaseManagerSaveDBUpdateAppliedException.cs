/*
 * Exception for a failure while recording that a database update was applied, carrying the
 * update's integer ID. The message defaults to an empty string when none is given. ToString adds
 * the ID to the technical report, while ToUserText returns a localized message.
 */
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Database.Exceptions
{
    public class DatabaseManagerSaveDBUpdateAppliedException : DatabaseManagerBaseException
    {
        public int IDDBUpdate { get; private set; }

        public DatabaseManagerSaveDBUpdateAppliedException(int idDBUpdate) : base("", null)
        {
            this.IDDBUpdate = idDBUpdate;
        }

        public DatabaseManagerSaveDBUpdateAppliedException(int idDBUpdate, Exception innerException) : base("", innerException)
        {
            this.IDDBUpdate = idDBUpdate;
        }

        public DatabaseManagerSaveDBUpdateAppliedException(int idDBUpdate, string message, Exception innerException) : base(message, innerException)
        {
            this.IDDBUpdate = idDBUpdate;
        }

        public override string ToString()
        {
            // The update ID is formatted with ToString and added as an extra line to the
            // ExceptionData report.
            var data = new ExceptionData(this);

            data.AddCustomData("IF DB Update: " + this.IDDBUpdate.ToString());

            return data.ToString();
        }

        public override string ToUserText()
        {
            // The user-facing text comes from the LanguageManager by key and leaves out the update
            // ID.
            return this.LanguageManager["errDatabaseErrorSaveDBUpdateApplied"];
        }
    }
}
