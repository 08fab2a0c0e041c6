/*
 * Defines two serializable messages derived from MessageBase that carry a process name and the
 * identifiers of its owning route plan, task, load-and-block task, visit and assembled visit. Only
 * AddProcess also carries the uniqueness and review flags.
 */
using System;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Context.IPCMessages.MessageTypes
{
    #region AddProcess
    [Serializable]
    public class AddProcess : MessageBase
    {
        public string OwnerRoutePlan;
        public string OwnerTask;
        public string OwnerLoadAndBlockTask;
        public string OwnerVisit;
        public string OwnerAssembledVisit;
        public string ProcessName;
        public bool ProcessUnique;
        public bool CanReview;
    }
    #endregion

    #region FinishProcess
    [Serializable]
    public class FinishProcess : MessageBase
    {
        public string OwnerRoutePlan;
        public string OwnerTask;
        public string OwnerLoadAndBlockTask;
        public string OwnerVisit;
        public string OwnerAssembledVisit;
        public string ProcessName;
    }
    #endregion
}
