/*
 * Reads hand-out records from a row set into HandOut objects. GenerateFieldIndexes caches the
 * ordinal of each of the twelve named columns and has to be called before Read. Read looks up
 * every value by those ordinals and copies it onto a new HandOut inside a ValidationsIgnorer
 * scope.
 */
using System.Text;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class HandOutFieldIndexer : Interfaces.IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int KeyType = -1;
        public int IDKey = -1;
        public int IDPerson = -1;
        public int PersonType = -1;
        public int IDUser = -1;
        public int HandOutDateTime = -1;
        public int HandInDateTime = -1;
        public int CreationDateTime = -1;
        public int HandOutText = -1;
        public int IDHandIn = -1;

        public HandOutFieldIndexer()
        {
        }

        #region IDatabaseFieldIndexer implementation

        public bool IsInitialized
        {
            get
            {
                // Readiness hinges on IDSystem alone; the other eleven ordinals are not checked,
                // so they rely on GenerateFieldIndexes having set them in the same call.
                return IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(Interfaces.IDatabaseRows rows)
        {
            // The assignment order differs from the field declarations, which has no effect
            // because each ordinal is looked up by its own column name.
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            KeyType = rows.GetFieldIndex("KeyType");
            IDKey = rows.GetFieldIndex("IDKey");
            IDPerson = rows.GetFieldIndex("IDPerson");
            PersonType = rows.GetFieldIndex("PersonType");
            IDUser = rows.GetFieldIndex("IDUser");
            HandOutDateTime = rows.GetFieldIndex("HandOutDateTime");
            HandInDateTime = rows.GetFieldIndex("HandInDateTime");
            HandOutText = rows.GetFieldIndex("HandOutText");
            CreationDateTime = rows.GetFieldIndex("CreationDateTime");
            IDHandIn = rows.GetFieldIndex("IDHandIn");
        }

        public ElvoTor.DataModel.HandOut Read(Interfaces.IDatabaseRows rows)
        {
            // The using block disposes the ValidationsIgnorer when Read leaves, whether by the
            // return or by an exception from one of the getters.
            using (new ElvoTor.DataModel.Validators.Utils.ValidationsIgnorer())
            {
                ElvoTor.DataModel.HandOut handOut = new ElvoTor.DataModel.HandOut();
                {
                    handOut.IDSystem = rows.GetInteger(IDSystem);
                    handOut.ID = rows.GetInteger(ID);
                    // KeyType and PersonType are stored as bytes and cast to their enums without a
                    // range check.
                    handOut.KeyType = (ElvoTor.Types.HandOutIn.HandOutKeyType)(rows.GetByte(KeyType));
                    handOut.IDKey = rows.GetInteger(IDKey);
                    handOut.IDPerson = rows.GetInteger(IDPerson);
                    handOut.PersonType = (ElvoTor.Types.HandOutIn.HandOutPersonType)rows.GetByte(PersonType);
                    handOut.IDUser = rows.GetInteger(IDUser);
                    handOut.HandOutDateTime = rows.GetDateTime(HandOutDateTime);
                    handOut.HandInDateTime = rows.GetDateTime(HandInDateTime);
                    handOut.HandOutText = rows.GetString(HandOutText);
                    handOut.CreationDateTime = rows.GetDateTime(CreationDateTime);
                    handOut.IDHandIn = rows.GetInteger(IDHandIn);
                }
                return handOut;
            }
        }

        #endregion
    }
}
