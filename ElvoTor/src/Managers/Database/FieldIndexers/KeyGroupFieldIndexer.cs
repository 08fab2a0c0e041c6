/*
 * Builds KeyGroup objects from database rows in two steps. GenerateFieldIndexes looks up the
 * ordinal of each of the twelve columns once, and Read copies the current row's values into a new
 * KeyGroup through those stored ordinals. GroupPosition is the only column Read guards: it is read
 * only when its ordinal is not -1, and otherwise it gets a fixed 0.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Keys;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class KeyGroupFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each ordinal stays at -1 until GenerateFieldIndexes assigns it.
        /// </summary>
        public int IDSystem = -1;

        public int ID = -1;
        public int IDExternal = -1;
        public int IDKeyLine = -1;
        public int Name = -1;
        public int Notes = -1;
        public int ElectronicKeyQty = -1;        
        public int CLIQGroup = -1;
        public int CLIQFCode = -1;
        public int Status = -1;
        public int GroupSIDWrong = -1;
        public int GroupPosition = -1;
        /// <summary>
        /// Only IDSystem is tested; the other eleven ordinals are not checked.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex(EConstants.CN_ID_SYSTEM);
            ID = rows.GetFieldIndex(EConstants.CN_ID);
            IDExternal = rows.GetFieldIndex(EConstants.CN_ID_EXTERNAL);
            IDKeyLine = rows.GetFieldIndex(EConstants.CN_ID_KEY_LINE);
            Name = rows.GetFieldIndex(EConstants.CN_NAME);
            Notes = rows.GetFieldIndex(EConstants.CN_NOTES);
            ElectronicKeyQty = rows.GetFieldIndex(EConstants.CN_ELECTRONIC_KEY_QTY);
            CLIQGroup = rows.GetFieldIndex(EConstants.CN_CLIQ_GROUP);
            CLIQFCode = rows.GetFieldIndex(EConstants.CN_CLIQ_FCODE);
            Status = rows.GetFieldIndex(EConstants.CN_STATUS);
            GroupSIDWrong = rows.GetFieldIndex(EConstants.CN_GROUP_SID_WRONG);
            GroupPosition = rows.GetFieldIndex(EConstants.CN_GROUP_POSITION);
        }

        public KeyGroup Read(IDatabaseRows rows)
        {
            // Kept alive until Read returns, so it covers all the assignments below.
            using var ignorer = new ValidationsIgnorer();

            var keyGroup = new KeyGroup();
            keyGroup.IDSystem = rows.GetInteger(IDSystem);
            keyGroup.ID = rows.GetInteger(ID);
            keyGroup.IDExternal = rows.GetString(IDExternal);
            keyGroup.IDKeyLine = rows.GetInteger(IDKeyLine);
            keyGroup.Name = rows.GetString(Name);
            keyGroup.Notes = rows.GetString(Notes);
            keyGroup.ElectronicKeyQty = rows.GetInteger(ElectronicKeyQty);
            keyGroup.CLIQGroup = rows.GetInteger(CLIQGroup);
            // This line and the Status line cast the stored byte straight to an enum. C# does no
            // range check here, so a byte with no named member still comes through as a value of
            // that enum type.
            keyGroup.CLIQFCode = (CLIQApi.Types.CLIQAPIFCode)rows.GetByte(CLIQFCode);
            keyGroup.Status = (KeyStatus)rows.GetByte(Status);
            keyGroup.GroupSIDWrong = rows.GetBoolean(GroupSIDWrong);

            // An ordinal of -1 means the column is skipped. For example, an ordinal of 11 reads
            // the integer at position 11, while -1 sets GroupPosition to 0.
            if (GroupPosition != -1)
                keyGroup.GroupPosition = rows.GetInteger(GroupPosition);
            else
                keyGroup.GroupPosition = 0;
            return keyGroup;
        }
    }
}
