/*
 * Carries a cylinder group ID and a Closed flag. The parameterless constructor leaves them at 0
 * and false, which receivers cannot tell apart from explicitly passed values.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.List
{
	public class RefreshCylinderListChangeAccessesLockchartMessage : MessageBase
	{
		public RefreshCylinderListChangeAccessesLockchartMessage() { }

		public RefreshCylinderListChangeAccessesLockchartMessage(int idCylGroup, bool closed)
		{
			IDCylGroup = idCylGroup;
			Closed = closed;
		}

		public int IDCylGroup { get; internal set; }

		public bool Closed { get; internal set; }
	}
}
