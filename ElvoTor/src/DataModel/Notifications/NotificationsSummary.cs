/*
 * Holds a summary header item plus a list of further summary items. The constructor creates the
 * header with the Header type, zero and an empty string, and starts the list empty. The private
 * setters mean neither reference is replaced afterwards, so only the list's contents change.
 */
using ElvoTor.Types.Notifications;
using System.Collections.ObjectModel;

namespace ElvoTor.DataModel.Notifications
{
    public class NotificationsSummary
    {
        #region Fields

        private NotificationSummaryItem _headerNotificationSummaryItem;
        /// <summary>
        /// An ObservableCollection raises change events on add and remove, so listeners see item
        /// changes while the reference stays the same.
        /// </summary>
        private ObservableCollection<NotificationSummaryItem> _notificationSummaryItems;

        #endregion

        #region Constructors

        public NotificationsSummary()
        {
            HeaderNotificationSummaryItem = new NotificationSummaryItem(NotificationSummaryType.Header, 0, "");
            NotificationSummaryItems = new ObservableCollection<NotificationSummaryItem>();
        }

        #endregion

        #region Properties

        public NotificationSummaryItem HeaderNotificationSummaryItem
        {
            get { return _headerNotificationSummaryItem; }
            private set { _headerNotificationSummaryItem = value; }
        }

        public ObservableCollection<NotificationSummaryItem> NotificationSummaryItems
        {
            get { return _notificationSummaryItems; }
            private set { _notificationSummaryItems = value; }
        }

        #endregion

    }
}
