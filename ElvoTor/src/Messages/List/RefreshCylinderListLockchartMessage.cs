/*
 * Requests a cylinder list refresh, with an optional cylinder group id and a Closed flag.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.List
{
	public class RefreshCylinderListLockchartMessage : MessageBase
    {
        /// <summary>
        /// Leaves IDCylGroup at 0 and Closed at false.
        /// </summary>
        public RefreshCylinderListLockchartMessage() {}

        /// <summary>
        /// Refresh List of Cylinders
        /// </summary>
        public RefreshCylinderListLockchartMessage(int idCylGroup, bool closed)
        {
            IDCylGroup = idCylGroup;
            Closed = closed;
        }

        /// <summary>
        /// The internal setters allow changes only from code in this assembly.
        /// </summary>
        public int IDCylGroup { get; internal set; }
        public bool Closed { get; internal set; }
    }
}
