using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Managers.DBUpdates.Messages
{
    public class DBUpdatesDoneMessage : MessageBase
    {
        public DBUpdatesDoneMessage()
        {

        }
    }
}
