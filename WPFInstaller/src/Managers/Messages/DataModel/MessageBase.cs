/*
 * Empty base class that marks which types MessageManager accepts as messages.
 */
namespace WPFInstaller.Managers.Messages.DataModel
{
    public class MessageBase
    {
        #region Constructors

        public MessageBase()
        {

        }

        #endregion Constructors
    }
}
