/*
 * Carries one SplashActionType value, fixed at construction and read-only for other classes.
 */
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Types.Splash;

namespace ElvoTor.Messages.Splash
{
	public class SplashActionStartedMessage : MessageBase
	{
		public SplashActionStartedMessage(SplashActionType action)
		{
			Action = action;
		}

		public SplashActionType Action { get; private set; }
	}
}
