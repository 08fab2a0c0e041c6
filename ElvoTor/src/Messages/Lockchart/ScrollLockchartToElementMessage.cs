/*
 * Carries the index of the lockchart element to scroll to and select; the index is fixed at
 * construction and not range-checked here.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class ScrollLockchartToElementMessage : MessageBase
    {
        public ScrollLockchartToElementMessage(int indexToSelect) : base()
        {
            IndexToSelect = indexToSelect;
        }

        #region Properties

        public int IndexToSelect { get; private set; }

        #endregion Properties
    }
}
