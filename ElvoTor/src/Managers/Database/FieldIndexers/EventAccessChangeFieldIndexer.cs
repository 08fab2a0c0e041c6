/*
 * Reads one row into an EventAccessChangeInformation, which records a change of access for an
 * element. Element type and element ID are read first and passed to the constructor. The remaining
 * columns fill properties through an initializer, so those setters run after the constructor has
 * its two values. GenerateFieldIndexes must resolve all ten column positions before Read is used.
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
    public class EventAccessChangeFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDEvent = -1;
        public int ElementType = -1;
        public int IDElement = -1;
        public int ElementChangedType = -1;
        public int IDElementChanged = -1;
        public int ChangedSide = -1;
        public int ChangeType = -1;
        public int AccessChangeDateTime = -1;
        public int IDCKey = -1;

        public EventAccessChangeFieldIndexer() { }

        public bool IsInitialized
        {
            // Only IDSystem is checked, so the other nine indexes are assumed resolved along with
            // it.
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            IDEvent = rows.GetFieldIndex("IDEvent");
            ElementType = rows.GetFieldIndex("ElementType");
            IDElement = rows.GetFieldIndex("IDElement");
            // The lookup order here differs from the field order above, which does not matter
            // because each index is found by column name.
            AccessChangeDateTime = rows.GetFieldIndex("AccessChangeDateTime");
            IDCKey = rows.GetFieldIndex("IDCKey");
            ElementChangedType = rows.GetFieldIndex("ElementChangedType");
            IDElementChanged = rows.GetFieldIndex("IDElementChanged");
            ChangedSide = rows.GetFieldIndex("ChangedSide");
            ChangeType = rows.GetFieldIndex("ChangeType");
        }

        public EventAccessChangeInformation Read(IDatabaseRows rows)
        {
            using (var vignorer = new ValidationsIgnorer())
            {
                // The raw byte is kept separate so it can be cast to EventElementType for the
                // constructor; the cast accepts any byte value.
                byte elementType = rows.GetByte(ElementType);
                int idElement = rows.GetInteger(IDElement);
                
                // ChangedSide, ChangeType and ElementChangedType come from byte columns cast
                // straight to their enums. A stored byte outside an enum's defined values still
                // produces a value of that enum type.
                return new EventAccessChangeInformation((EventElementType)elementType, idElement)
                {
                    IDSystem = rows.GetInteger(IDSystem),
                    IDEvent = rows.GetInteger(IDEvent),
                    AccessChangeDateTime = rows.GetDateTime(AccessChangeDateTime),
                    IDCKey = rows.GetInteger(IDCKey),
                    ChangedSide = (LockchartAccessSide)rows.GetByte(ChangedSide),
                    ChangeType = (EventAccessChangeType)rows.GetByte(ChangeType),
                    ElementChangedType = (EventAccessChangedElementType)rows.GetByte(ElementChangedType),
                    IDElementChanged = rows.GetInteger(IDElementChanged),
                };
            }
        }
    }
}
