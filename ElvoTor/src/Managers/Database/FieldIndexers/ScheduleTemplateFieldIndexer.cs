/*
 * Maps a database row to a ScheduleTemplate. GenerateFieldIndexes records column positions by name
 * and Read fills a new template from the current row through them, so indexes must be generated
 * first.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.KeySchedules;


namespace ElvoTor.Managers.Database.FieldIndexers
{

    /// <summary>
    /// Database field indexer for read: <see cref="ScheduleTemplate"/>
    /// </summary>
    public class ScheduleTemplateFieldIndexer : IDatabaseFieldIndexer
    {

        /* ----- FIELDS ----- */
        public int IDSystem = -1;
        /// <summary>
        /// Positions set by GenerateFieldIndexes; -1 until then.
        /// </summary>
        public int ID = -1;
        public int Name = -1;
        public int Notes = -1;
        public int ScheduleMode = -1;
        public int ScheduleData = -1;


        /* ----- PROPERTIES ----- */
        public bool IsInitialized => IDSystem != -1;


        /* ----- METHODS ----- */
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            Name = rows.GetFieldIndex("Name");
            Notes = rows.GetFieldIndex("Notes");
            ScheduleMode = rows.GetFieldIndex("ScheduleMode");
            ScheduleData = rows.GetFieldIndex("ScheduleData");
        }


        public ScheduleTemplate Read(IDatabaseRows rows)
        {

            // ignore all validations for faster response.
            using var validationsIgnorer = new ValidationsIgnorer();

            // create a new ScheduleTemplate
            var item = new ScheduleTemplate();

            // set the fields
            item.IDSystem = rows.GetInteger(IDSystem);

            item.ID = rows.GetInteger(ID);

            item.Name = rows.GetString(Name);

            item.Notes = rows.GetString(Notes);

            // ScheduleMode is cast from a byte and must be set before ScheduleData, because the
            // conversion below reads item.ScheduleMode.
            item.ScheduleMode = (KeyScheduleMode)rows.GetByte(ScheduleMode);

            // The raw ScheduleData bytes are turned into schedule data by BytesToKeyScheduleData,
            // which receives the mode alongside them; a new KeyScheduleUtils is created for every
            // row read.
            item.ScheduleData = new KeyScheduleUtils().BytesToKeyScheduleData
            (
                item.ScheduleMode,
                rows.GetBytes(ScheduleData)
            );

            // return the entity
            return item;

        }

    }
}
