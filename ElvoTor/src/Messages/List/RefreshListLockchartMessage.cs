/*
 * Requests a key list refresh with an index to select. It also carries either an electronic key,
 * or an item type with a Closed flag and an item adapter.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Messages.DataModel;
using System.Collections.Generic;

namespace ElvoTor.Messages.List
{
	public class RefreshListLockchartMessage : MessageBase
    {
        /// <summary>
        /// Leaves IndexToSelect at 0, Closed at false and every reference null.
        /// </summary>
        public RefreshListLockchartMessage() {}

        public RefreshListLockchartMessage(int indexToSelect, ElectronicKey electronicKey = null)
        {
            IndexToSelect = indexToSelect;
            // The type is fixed to None in this form; Closed stays false and KeyListItemAdapter
            // stays null.
            KeyListItemType = KeyListItemType.None;
            ElectronicKey = electronicKey;
        }

        /// <summary>
        /// ElectronicKey stays null in this form.
        /// </summary>
        public RefreshListLockchartMessage(int indexToSelect, KeyListItemType type, bool closed, KeyListItemAdapter keyListItemAdapter = null)
        {
            IndexToSelect = indexToSelect;
            KeyListItemType = type;
            Closed = closed;
            KeyListItemAdapter = keyListItemAdapter;
        }

        public int IndexToSelect  { get; private set; }
        public ElectronicKey ElectronicKey  { get; private set; }
		public KeyListItemType KeyListItemType  { get; private set; }
		public bool Closed  { get; private set; }
		public KeyListItemAdapter KeyListItemAdapter  { get; private set; }
    }
}
