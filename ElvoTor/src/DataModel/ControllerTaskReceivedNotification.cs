/*
 * Records a controller's report on a job for one electronic key: its notification status, job
 * type, result and execution time. Each setter calls the base Changed only when the value differs.
 * The setters store only IDKey, not the key entity; Key resolves that entity from IDSystem and
 * IDKey when it is first read.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.LazyFinders;
using System;
using System.Reflection;


namespace ElvoTor.DataModel
{
    public class ControllerTaskReceivedNotification : SystemIndexedEntity<int>
    {
        NotificationStatus status;
        public NotificationStatus Status
        {
            get => status;
            set
            {
                if (status == value) return;
                status = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        int idKey;
        public int IDKey
        {
            get => idKey;
            set
            {
                if (idKey == value) return;
                idKey = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        int idNotification;
        public int IDNotification
        {
            get => idNotification;
            set
            {
                if (idNotification == value) return;
                idNotification = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        ElectronicKey key;
        public ElectronicKey Key
        {
            get
            {
                // The lookup runs on the first read and the result is cached, so changing IDKey or
                // IDSystem later does not clear it and Key keeps returning the earlier entity. If
                // the finder yields null, the next read tries again.
                if (key == null)
                {
                    key = new ElectronicKeyLazyFinder().Get(IDSystem, IDKey);
                }

                return key;
            }
        }

        /// <summary>
        /// Starts as DateTime.MinValue rather than null. The setter's lifted == treats two nulls as
        /// equal, so setting null twice in a row calls Changed only once.
        /// </summary>
        DateTime? dateOfExecution = DateTime.MinValue;
        public DateTime? DateOfExecution
        {
            get => dateOfExecution;
            set
            {
                if (dateOfExecution == value) return;
                dateOfExecution = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        JobType jobType;
        public JobType JobType
        {
            get => jobType;
            set
            {
                if (jobType == value) return;
                jobType = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        ControllerJobStatus result;
        public ControllerJobStatus Result
        {
            get => result;
            set
            {
                if (result == value) return;
                result = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }
    }
}
