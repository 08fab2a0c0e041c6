/*
 * Names the kind of list that finished loading through a ListEntityType value, and adds a Refresh
 * flag.
 */
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Types.UI;
using System.Collections.Generic;

namespace ElvoTor.Messages.List
{
	/// <summary>
	/// Emitted when the list data is loaded
	/// </summary>
	public class ListDataLoadedMessage : MessageBase
    {
        /// <summary>
        /// refresh defaults to false, so callers that omit it send Refresh as false.
        /// </summary>
        public ListDataLoadedMessage(ListEntityType listEntityType, bool refresh = false)
        {
            ListEntityType = listEntityType;
            Refresh = refresh;
        }

        public ListEntityType ListEntityType { get; private set; }
        public bool Refresh { get; private set; }
    }
}
