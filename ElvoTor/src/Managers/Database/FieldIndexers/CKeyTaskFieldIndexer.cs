using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;


namespace ElvoTor.Managers.Database.FieldIndexers
{

    /// <summary>
    /// Database field indexer for read: <see cref="CKeyTask"/>
    /// </summary>
    public class CKeyTaskFieldIndexer : IDatabaseFieldIndexer
    {

        /* ----- FIELDS ----- */
        public int IDSystem = -1;
        /// <summary>
        /// Only three columns are mapped, and all three are needed because CKeyTask takes them
        /// through its constructor.
        /// </summary>
        public int IDJob = -1;
        public int TaskMark = -1;


        /* ----- PROPERTIES ----- */
        public bool IsInitialized => IDSystem != -1;


        /* ----- METHODS ----- */
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            IDJob = rows.GetFieldIndex("IDJob");
            TaskMark = rows.GetFieldIndex("TaskMark");
        }


        public CKeyTask Read(IDatabaseRows rows)
        {

            // ignore all validations for faster response.
            using var validationsIgnorer = new ValidationsIgnorer();

            // read the fields
            var idSystem = rows.GetInteger(IDSystem);
            // The values are read into locals first because CKeyTask is built through its
            // constructor rather than an object initializer.
            var idJob = rows.GetInteger(IDJob);
            var taskMark = rows.GetInteger(TaskMark);

            // return the new CKeyTask.
            return new CKeyTask(idSystem, idJob, taskMark);

        }

    }
}
