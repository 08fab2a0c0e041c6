/*
 * Maps the rows of a controller task-received notification query onto
 * ControllerTaskReceivedNotification objects. GenerateFieldIndexes must run first on a row set so
 * that each column name is resolved to its position once. Read then uses those cached positions on
 * the row under the cursor, so one indexer serves every row of the same result. A column missing
 * from the result keeps position -1, and the SQL Server row getters throw when asked for it.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.RemoteController.DataModel;
using System;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class ControllerTaskReceivedNotificationFieldIndexer : IDatabaseFieldIndexer
    {
        /*Index de campos para las notificaciones de tareas recibidas por el controlador*/
        public int IDSystem       = -1;
        public int IDKey          = -1;
        public int Status         = -1;
        public int ID             = -1;
        public int DateOfExecution= -1;
        public int JobType        = -1;
        public int Result         = -1;

        /// <summary>
        /// Only the IDSystem position is checked, so a result that has IDSystem but lacks another
        /// column still reports true.
        /// </summary>
        public bool IsInitialized
        {
            get => IDSystem != -1;
        }

        /// <summary>
        /// Construye los índices de campos basado en los rows de la query
        /// </summary>
        /// <param name="rows">Rows de la query</param>
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem  = rows.GetFieldIndex("IDSystem");
            IDKey     = rows.GetFieldIndex("IDKey");
            Status    = rows.GetFieldIndex("Status");
            ID        = rows.GetFieldIndex("ID");
            DateOfExecution = (rows.GetFieldIndex("DateOfExecution"));
            JobType   = (rows.GetFieldIndex("JobType"));
            Result    = (rows.GetFieldIndex("Result"));
        }
        public ControllerTaskReceivedNotification Read( IDatabaseRows rows)
        {
            using (var ignorer = new ValidationsIgnorer())
            {
                // The ID column fills both ID and IDNotification. Status, JobType and Result are
                // each read as one byte and cast to their enums, so a stored number with no
                // matching member is kept as that plain number.
                return new ControllerTaskReceivedNotification
                {
                    IDSystem         = rows.GetInteger(IDSystem),
                    ID               = rows.GetInteger(ID),
                    IDNotification   = rows.GetInteger(ID),
                    IDKey            = rows.GetInteger(IDKey),

                    Status           = (ElvoTor.Types.Notifications.NotificationStatus)rows.GetByte(Status),
                    DateOfExecution = rows.GetDateTime(DateOfExecution),
                    JobType        = (ElvoTor.Types.Jobs.JobType)rows.GetByte(JobType),
                    Result         = (RemoteController.DataModel.ControllerJobStatus)rows.GetByte(Result),
                };
            }
        }
    }
}
