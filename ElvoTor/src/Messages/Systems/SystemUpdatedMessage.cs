/*
 * Carries a SystemData instance. The explicit base() call matches the implicit default and adds
 * nothing.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Systems
{
	public class SystemUpdatedMessage : MessageBase
	{
		public SystemUpdatedMessage(SystemData systemData)
			: base()
		{
			SystemData = systemData;
		}

		public SystemData SystemData { get; private set; }
	}
}
