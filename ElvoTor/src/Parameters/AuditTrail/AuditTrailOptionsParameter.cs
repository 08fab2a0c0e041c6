using ElvoTor.Managers.Parameters.DataModel;
using System;

namespace ElvoTor.Parameters.AuditTrail
{
    #region Public Class - AuditTrailOptionsParameter
    /// <summary>
    /// Parameters to be sent from the audit trail report
    /// </summary>
    public class AuditTrailOptionsParameter : ParameterBase
    {
        #region Private Properties 
        private bool _Complete = false;
        private bool _SpecificLines = false;
        /// <summary>
        /// Read only when SpecificLines is true; the constructor takes it without checking for zero
        /// or negative values.
        /// </summary>
        private int _AuditEventNumber;
        private bool _SpecificDates = false;
        /// <summary>
        /// Start and end are not compared, so a start later than the end passes through unchanged.
        /// </summary>
        private DateTime _StartDate;
        private DateTime _EndDate;
        #endregion

        /// <summary>
        /// The parameterless form asks for the whole report, so the specific lines and date options
        /// stay false and the event number and dates keep their defaults.
        /// </summary>
        public AuditTrailOptionsParameter()
        {
            Complete = true;
        }

        /// <summary>
        /// Each flag is stored as given, so nothing stops both specific lines and specific dates
        /// being set together; the receiver decides which one wins.
        /// </summary>
        public AuditTrailOptionsParameter(bool complete, bool specificLines, int auditEventNumber, bool specificDates, DateTime startDate, DateTime endDate)
        {
            Complete = complete;
            SpecificLines = specificLines;
            StartDate = startDate;
            EndDate = endDate;
            AuditEventNumber = auditEventNumber;
            SpecificDates = specificDates;
        }

        #region Public Properties 
        /// <summary>
        /// Complete report
        /// </summary>
        public bool Complete
        {
            get { return _Complete; }
            // Setters are internal, so code outside this assembly can read the options but not
            // change them.
            internal set { _Complete = value; }
        }
        /// <summary>
        /// Report required for specific lines
        /// </summary>
        public bool SpecificLines
        {
            get { return _SpecificLines; }
            internal set { _SpecificLines = value; }
        }
        /// <summary>
        /// Number of specific lines wanted in the report
        /// </summary>
        public int AuditEventNumber
        {
            get { return _AuditEventNumber; }
            internal set { _AuditEventNumber = value; }
        }
        /// <summary>
        /// Report between selected dates
        /// </summary>
        public bool SpecificDates
        {
            get { return _SpecificDates; }
            internal set { _SpecificDates = value; }
        }
        /// <summary>
        /// Start date for the specific dates
        /// </summary>
        public DateTime StartDate
        {
            get { return _StartDate; }
            internal set { _StartDate = value; }
        }
        /// <summary>
        /// End date for the specific dates
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            internal set { _EndDate = value; }
        }

        #endregion
    }
    #endregion
}
