/*
 * Carries one User, set in the constructor and read-only to other classes.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Users
{
	public class UserUpdatedMessage : MessageBase
	{
		public UserUpdatedMessage(User user)
		{
			User = user;
		}

		public User User { get; private set; }
	}
}
