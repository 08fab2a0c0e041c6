/*
 * Carries the first and last horizontal and vertical item indices of a range; the constructor
 * stores all four as given and checks neither order nor sign.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class ReportRangeChangedMessage : MessageBase
    {
        public ReportRangeChangedMessage(int firstHorizontalItem, int lastHorizontalItem, int firstVerticalItem, int lastVerticalItem) : base()
        {
            FirstHorizontalItem = firstHorizontalItem;
            LastHorizontalItem = lastHorizontalItem;
            FirstVerticalItem = firstVerticalItem;
            LastVerticalItem = lastVerticalItem;
        }

        #region Properties

        /// <summary>
        /// Public setters let any holder adjust the range after construction, and nothing keeps a
        /// First value at or below its Last.
        /// </summary>
        public int FirstHorizontalItem { get; set; }
        public int LastHorizontalItem { get; set; }
        public int FirstVerticalItem { get; set; }
        public int LastVerticalItem { get; set; }

        #endregion Properties
    }
}
