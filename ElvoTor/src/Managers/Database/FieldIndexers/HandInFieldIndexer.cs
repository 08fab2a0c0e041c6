/*
 * Turns hand-in rows from a database result into HandIn objects. GenerateFieldIndexes must run
 * first to resolve each column name to a position, and IsInitialized reports this through IDSystem
 * alone. Read then uses those stored positions on the current row, so one indexer suits only
 * result sets with the same column layout.
 */
using System.Text;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Column positions for hand-in rows; each hand-in refers to its hand-out by IDHandOut.
    /// </summary>
    public class HandInFieldIndexer : Interfaces.IDatabaseFieldIndexer
    {
        /// <summary>
        /// Every index stays -1 until GenerateFieldIndexes resolves it.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int IDHandOut = -1;
        public int CreationDateTime = -1;
        public int HandInText = -1;

        public HandInFieldIndexer()
        {
        }

        #region IDatabaseFieldIndexer implementation

        public bool IsInitialized
        {
            get
            {
                // Only IDSystem is tested, so a result set lacking the other columns still counts
                // as initialized.
                return IDSystem != -1;
            }
        }

        public void GenerateFieldIndexes(Interfaces.IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            IDHandOut = rows.GetFieldIndex("IDHandOut");
            HandInText = rows.GetFieldIndex("HandInText");
            CreationDateTime = rows.GetFieldIndex("CreationDateTime");
        }

        /// <summary>
        /// Builds a HandIn from the current row with validation suspended so stored text and dates
        /// are accepted unchanged.
        /// </summary>
        public ElvoTor.DataModel.HandIn Read(Interfaces.IDatabaseRows rows)
        {
            // Disposal runs as the return leaves the using block, so suspension covers every
            // assignment below.
            using (new ElvoTor.DataModel.Validators.Utils.ValidationsIgnorer())
            {
                ElvoTor.DataModel.HandIn handIn = new ElvoTor.DataModel.HandIn();
                {
                    handIn.IDSystem = rows.GetInteger(IDSystem);
                    handIn.ID = rows.GetInteger(ID);
                    handIn.IDHandOut = rows.GetInteger(IDHandOut);
                    handIn.HandInText = rows.GetString(HandInText);
                    handIn.CreationDateTime = rows.GetDateTime(CreationDateTime);
                }
                return handIn;
            }
        }

        #endregion
    }
}
