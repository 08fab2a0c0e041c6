using System;

using ElvoTor.Managers.DBUpdates.Exceptions.Base;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.DBUpdates.Exceptions
{
    public class DBUpdatesManagerApplyDBUpdatesException : DBUpdatesManagerBaseException
    {
        #region Constructor
        public DBUpdatesManagerApplyDBUpdatesException(int dbUpdate) : base("", null)
        {
            this.DBUpdate = dbUpdate;
        }

        public DBUpdatesManagerApplyDBUpdatesException(int dbUpdate, Exception innerException) : base("", innerException)
        {
            this.DBUpdate = dbUpdate;
        }

        public DBUpdatesManagerApplyDBUpdatesException(int dbUpdate, string message, Exception innerException) : base(message, innerException)
        {
            this.DBUpdate = dbUpdate;
        }

        #endregion


        #region Properties

        public int DBUpdate { get; private set; }

        #endregion



        #region ToString Methods

        public override string ToString()
        {
            ExceptionData exceptionData = new ExceptionData(this);
            exceptionData.AddCustomData("Index of the DBUpdate being executed: " + this.DBUpdate.ToString());

            return (exceptionData.ToString());
        }

        public override string ToUserText()
        {
            return (string.Format(this.LanguageManager["ElvoTorDBUpdatesManagerApplyDBUpdatesExceptionText"], this.DBUpdate));

        }

        #endregion
  
    }
}
