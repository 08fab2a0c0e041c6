/*
 * Maps the columns of a status change event result set to ordinals, then builds an event record
 * from the current row by position. GenerateFieldIndexes looks up each ordinal by column name and
 * stores it in a public field, and Read passes those fields straight to the row getters, so
 * GenerateFieldIndexes must run on the result set first. IsInitialized reports whether that lookup
 * has happened. Read fills the record while validation is suspended.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.DataModel.Events;
using ElvoTor.Types.Events;
using System.Runtime.CompilerServices;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Utils;
using ElvoTor.DataModel.Validators;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Holds the column ordinals for status change events and builds the event record from the
    /// current row.
    /// </summary>
    public class EventStatusChangeFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each ordinal stays -1 until GenerateFieldIndexes sets it from the result set's column
        /// names.
        /// </summary>
        public int IDSystem = -1;
        public int IDEvent = -1;
        public int ElementType = -1;
        public int IDElement = -1;
        public int StatusChangeDateTime = -1;
        public int IDCKey = -1;
        public int ElementStatus = -1;
        public int IDKeyHolder = -1;
        public int Comments = -1;


        public EventStatusChangeFieldIndexer() { }

        /// <summary>
        /// Only IDSystem is tested, so a result set lacking that column reports false even if every
        /// other column was found.
        /// </summary>
        public bool IsInitialized
        {
            get { return IDSystem != -1; }
        }

        /// <summary>
        /// Each ordinal is tied to one column layout, so this must run again before reading a
        /// result set whose columns come in a different order.
        /// </summary>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            IDEvent = rows.GetFieldIndex("IDEvent");
            ElementType = rows.GetFieldIndex("ElementType");
            IDElement = rows.GetFieldIndex("IDElement");
            StatusChangeDateTime = rows.GetFieldIndex("StatusChangeDateTime");
            IDCKey = rows.GetFieldIndex("IDCKey");
            ElementStatus = rows.GetFieldIndex("ElementStatus");
            IDKeyHolder = rows.GetFieldIndex("IDKeyHolder");
            Comments = rows.GetFieldIndex("Comments");
        }

        /// <summary>
        /// Validation is suspended so stored status values load unchanged.
        /// </summary>
        public EventStatusChangeInformation Read(IDatabaseRows rows)
        {
            using (var vignorer = new ValidationsIgnorer())
            {
                // Element type and ID are read first and go to the constructor; the remaining
                // columns are set afterwards.
                byte elementType = rows.GetByte(ElementType);
                int idElement = rows.GetInteger(IDElement);
                
                // The element type byte is cast straight to EventElementType, so a byte with no
                // named member still loads as an unnamed value; ElementStatus stays a raw byte.
                return new EventStatusChangeInformation((EventElementType)elementType, idElement)
                {
                    IDSystem = rows.GetInteger(IDSystem),
                    IDEvent = rows.GetInteger(IDEvent),
                    StatusChangeDateTime = rows.GetDateTime(StatusChangeDateTime),
                    IDCKey = rows.GetInteger(IDCKey),
                    ElementStatus = rows.GetByte(ElementStatus),
                    IDKeyHolder = rows.GetInteger(IDKeyHolder),
                    Comments = rows.GetString(Comments),
                };
            }
        }
    }
}
