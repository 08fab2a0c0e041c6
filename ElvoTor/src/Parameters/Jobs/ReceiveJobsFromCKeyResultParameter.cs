/*
 * Bundles a total job count with a collection of ReceiveJobsListCylinderInformationItem entries
 * into one ParameterBase result. Both values are set once in the constructor, and their private
 * setters stop later reassignment.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Cylinders;
using System.Collections.ObjectModel;

namespace ElvoTor.Parameters.Jobs
{
    #region Public Class - ReceiveJobsFromCKeyResultParameter
    public class ReceiveJobsFromCKeyResultParameter : ParameterBase
    {
        #region Private Properties
        /// <summary>
        /// Stored exactly as passed and never derived from the collection, so it can differ from
        /// ReceivedJobsListItems.Count.
        /// </summary>
        int _NumTotalJobs = 0;
        /// <summary>
        /// The reference is kept, not copied. Sender and receiver share one ObservableCollection,
        /// so edits by either raise its change notifications for both.
        /// </summary>
        ObservableCollection<ReceiveJobsListCylinderInformationItem> _ReceivedJobsListItems;
        #endregion

        #region Public Properties
        /// <summary>
        /// Total number of jobs
        /// </summary>
        public int NumTotalJobs
        {
            get { return _NumTotalJobs; }
            private set { _NumTotalJobs = value; }
        }
        /// <summary>
        /// Collection of ListItems with the received jobs
        /// </summary>
        public ObservableCollection<ReceiveJobsListCylinderInformationItem> ReceivedJobsListItems
        {
            get { return _ReceivedJobsListItems; }
            private set { _ReceivedJobsListItems = value; }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Class Constructor with all parameters
        /// </summary>
        public ReceiveJobsFromCKeyResultParameter(int numTotalJobs, ObservableCollection<ReceiveJobsListCylinderInformationItem> receivedJobsListItems)
        {
            NumTotalJobs = numTotalJobs;
            ReceivedJobsListItems = receivedJobsListItems;
        }
        
        #endregion
    }
    #endregion
}
