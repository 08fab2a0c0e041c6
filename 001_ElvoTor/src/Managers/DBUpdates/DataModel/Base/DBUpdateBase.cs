using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DataModel.Base
{
    public abstract class DBUpdateBase
    {
        public abstract void Execute(IDatabaseConnection connection);
    }
}
