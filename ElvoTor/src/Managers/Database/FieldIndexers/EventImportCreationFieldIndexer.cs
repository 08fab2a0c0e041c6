/*
 * Reads one row into an EventImportCreationInformation. Element type and element ID go to the
 * constructor. The identifiers, creation time and status are then set through an initializer.
 * GenerateFieldIndexes must cache the seven column positions before Read runs.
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
    public class EventImportCreationFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int IDEvent = -1;
        public int ElementType = -1;
        public int IDElement = -1;
        public int ImportCreationDateTime = -1;
        public int IDCKey = -1;
        public int ElementStatus = -1;

        public EventImportCreationFieldIndexer() { }

        public bool IsInitialized
        {
            // Readiness depends on IDSystem alone; the other six indexes are not inspected.
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            IDEvent = rows.GetFieldIndex("IDEvent");
            ElementType = rows.GetFieldIndex("ElementType");
            IDElement = rows.GetFieldIndex("IDElement");
            ImportCreationDateTime = rows.GetFieldIndex("ImportCreationDateTime");
            IDCKey = rows.GetFieldIndex("IDCKey");
            ElementStatus = rows.GetFieldIndex("ElementStatus");
        }

        public EventImportCreationInformation Read(IDatabaseRows rows)
        {
            using (var vignorer = new ValidationsIgnorer())
            {
                // ElementType is read as a byte and cast to EventElementType, and any byte value
                // passes the cast.
                byte elementType = rows.GetByte(ElementType);
                int idElement = rows.GetInteger(IDElement);
                
                // Unlike ElementType, ElementStatus is assigned as a raw byte with no enum cast.
                // The ValidationsIgnorer stays in scope until the returned object is fully built.
                return new EventImportCreationInformation((EventElementType)elementType, idElement)
                {
                    IDSystem = rows.GetInteger(IDSystem),
                    IDEvent = rows.GetInteger(IDEvent),
                    ImportCreationDateTime = rows.GetDateTime(ImportCreationDateTime),
                    IDCKey = rows.GetInteger(IDCKey),
                    ElementStatus = rows.GetByte(ElementStatus),
                };
            }
        }
    }
}
