/*
 * Builds BackwardsStorageDocument objects from rows holding a system id, a document type byte and
 * a data blob, plus an optional previous type and blob. GenerateFieldIndexes caches each column
 * ordinal by name and must be called before Read. Read then collects the values and passes all
 * five to the document constructor.
 */
using System.Text;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class BackwardsStorageFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int DocumentType = -1;
        public int Data = -1;
        public int LastDocumentType = -1;
        public int LastData = -1;

        public BackwardsStorageFieldIndexer()
        {
        }

        #region IDatabaseFieldIndexer implementation

        public bool IsInitialized
        {
            get
            {
                return IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(Interfaces.IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            DocumentType = rows.GetFieldIndex("DocumentType");
            Data = rows.GetFieldIndex("Data");
            LastDocumentType = rows.GetFieldIndex("LastDocumentType");
            LastData = rows.GetFieldIndex("LastData");
        }

        public BackwardsStorageDocument Read(Interfaces.IDatabaseRows rows)
        {
            int lIDSystem = rows.GetInteger(IDSystem);
            BackwardsStorageDocumentType lType = (BackwardsStorageDocumentType)rows.GetByte(DocumentType);
            byte[] lData = rows.GetBytes(Data);
            // By default the last type and data equal the current ones, so when LastDocumentType
            // is -1 the document gets the same byte array reference for both data arguments.
            BackwardsStorageDocumentType lTypeLast = lType;
            byte[] lDataLast = lData;
            // LastData is read only under the LastDocumentType check, so the two columns are
            // treated as a pair.
            if (LastDocumentType != -1)
            {
                lTypeLast = (BackwardsStorageDocumentType)rows.GetByte(LastDocumentType);
                lDataLast = rows.GetBytes(LastData);
            }
            return new BackwardsStorageDocument(lIDSystem, lType, lData, lTypeLast, lDataLast);
        }
        #endregion
    }
}
