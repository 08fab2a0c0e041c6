using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Cylinders;
using System.Collections.ObjectModel;

namespace ElvoTor.Parameters.Jobs
{
    #region Public Class - SendJobsToCKeyResultParameter
    /// <summary>
    /// Result of sending jobs personal parameters, 
    /// number of jobs send, with errors, did not fit (too many jobs), 
    /// and jobs rejected due to diferent list size lock owner and production
    /// and also wrong cylinder options selected
    /// </summary>
    public class SendJobsToCKeyResultParameter : ParameterBase
    {
        #region Private Properties         
        int _JobsSentToCKey = 0;
        int _JobsWithErrors = 0;
        int _JobsDidNotFit = 0;
        /// <summary>
        /// LOAK and LOUK are counted apart so the list size problem of each kind can be reported on
        /// its own.
        /// </summary>
        int _JobsNotEnoughListSizeLOAK = 0;
        int _JobsNotEnoughListSizeLOUK = 0;
        int _JobsWrongCOptions = 0;
        ObservableCollection<ToDoListCylinderInformationItem> _ToDoListItems;
        #endregion
        #region Public Properties 
        /// <summary>
        /// Number of jobs sent to CKey
        /// </summary>
        public int JobsSentToCKey
        {
            get { return _JobsSentToCKey; }
            private set { _JobsSentToCKey = value; }
        }
        /// <summary>
        /// Number of jobs that have a communication error
        /// </summary>
        public int JobsWithErrors
        {
            get { return _JobsWithErrors; }
            private set { _JobsWithErrors = value; }
        }
        /// <summary>
        /// Number of jobs that did not fit on Controller
        /// </summary>
        public int JobsDidNotFit
        {
            get { return _JobsDidNotFit; }
            private set { _JobsDidNotFit = value; }
        }
        /// <summary>
        /// Number of jobs that did not fit due to list size and LOAK
        /// </summary>
        public int JobsNotEnoughListSizeLOAK
        {
            get { return _JobsNotEnoughListSizeLOAK; }
            private set { _JobsNotEnoughListSizeLOAK = value; }
        }
        /// <summary>
        /// Number of jobs that did not fit due to list size and LOUK
        /// </summary>
        public int JobsNotEnoughListSizeLOUK
        {
            get { return _JobsNotEnoughListSizeLOUK; }
            private set { _JobsNotEnoughListSizeLOUK = value; }
        }
        /// <summary>
        /// Number of jobs that did not fit due to wrong C options
        /// </summary>
        public int JobsWrongCOptions
        {
            get { return _JobsWrongCOptions; }
            private set { _JobsWrongCOptions = value; }
        }

        /// <summary>
        /// Holds the to-do items that were picked for sending, stored by reference, so the receiver
        /// sees the same collection the sender used.
        /// </summary>
        public ObservableCollection<ToDoListCylinderInformationItem> ToDoListItems
        {
            get { return _ToDoListItems; }
            private set { _ToDoListItems = value; }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="jobsSent">Jobs Sent</param>
        /// <param name="jobsWithErrors">Jobs with errors</param>
        /// <param name="jobsDidNotFit">Jobs did not fit in Controller</param>
        /// <param name="toDoListItems">Collection of ToDoListItems selected to send as Jobs</param>
        /// <param name="jobsNotEnoughListSizeLOAK">Jobs did not fit because of LSIZE and LOAK</param>
        /// <param name="jobsNotEnoughListSizeLOUK">Jobs did not fit because of LSIZE LOUK</param>
        /// <param name="jobsWrongCOptions">Jobs that have wrong cylinder options selected</param>
        public SendJobsToCKeyResultParameter(int jobsSent, int jobsWithErrors, int jobsDidNotFit, ObservableCollection<ToDoListCylinderInformationItem> toDoListItems, 
                                            int jobsNotEnoughListSizeLOAK, int jobsNotEnoughListSizeLOUK, int jobsWrongCOptions)
        {
            JobsSentToCKey                  = jobsSent;
            JobsWithErrors                  = jobsWithErrors;
            JobsDidNotFit                   = jobsDidNotFit;
            ToDoListItems                   = toDoListItems;
            JobsNotEnoughListSizeLOAK       = jobsNotEnoughListSizeLOAK;
            JobsNotEnoughListSizeLOUK       = jobsNotEnoughListSizeLOUK;
            JobsWrongCOptions               = jobsWrongCOptions;
        }
        #endregion
    }
    #endregion
}
