/*
 * Carries one ElectronicKey, set in the constructor and read-only outside the class; null is not
 * rejected.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.List
{
	public class KeyScannedLockchartMessage : MessageBase
	{
		public KeyScannedLockchartMessage(ElectronicKey electronicKey)
		{
			ElectronicKey = electronicKey;
		}

		public ElectronicKey ElectronicKey { get; private set; }
	}
}
