/*
 * Carries one CKey, set in the constructor and read-only outside the class.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.CKeys
{
	public class CKeyUpdatedMessage : MessageBase
	{
		public CKeyUpdatedMessage(CKey ckey)
		{
			CKey = ckey;
		}

		public CKey CKey { get; private set; }
	}
}
