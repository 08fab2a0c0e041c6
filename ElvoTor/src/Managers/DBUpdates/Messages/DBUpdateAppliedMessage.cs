using ElvoTor.Managers.Messages.DataModel;


namespace ElvoTor.Managers.DBUpdates.Messages
{
    public class DBUpdateAppliedMessage : MessageBase
    {
        #region Constructors 

        public DBUpdateAppliedMessage(int numDBUpdatesApplied, int totalDBUpdatesToApply):base()
        {
            this.NumberOfDBUpdatesApplied= numDBUpdatesApplied;
            this.NumberOfDBUpdatesToApply = totalDBUpdatesToApply;
        }

        #endregion



        #region Properties

        public int NumberOfDBUpdatesApplied { get; private set; }

        public int NumberOfDBUpdatesToApply { get; private set; }

        #endregion



    }
}
