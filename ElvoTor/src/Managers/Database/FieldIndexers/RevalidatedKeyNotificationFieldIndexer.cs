/*
 * Maps the rows of a revalidated-key notification query onto RevalidatedKeyNotification objects.
 * GenerateFieldIndexes caches the column positions by name, and Read builds one object from the
 * row under the cursor using them. IsInitialized only tests the IDSystem position, so it can be
 * true while other positions are still -1.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.RemoteController.DataModel;
using System;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class RevalidatedKeyNotificationFieldIndexer : IDatabaseFieldIndexer
    {
        /*Index de campos para las notificaciones de llaves revalidadas*/
        public int IDSystem            = -1;
        public int IDKey               = -1;
        public int Status              = -1;
        public int ID                  = -1;
        public int DateOfRevalidation  = -1;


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
            IDSystem      = rows.GetFieldIndex("IDSystem");
            IDKey         = rows.GetFieldIndex("IDKey");
            Status        = rows.GetFieldIndex("Status");
            ID            = rows.GetFieldIndex("ID");
            DateOfRevalidation      = rows.GetFieldIndex("DateOfRevalidation");
        }
        public RevalidatedKeyNotification Read(IDatabaseRows rows)
        {
            using (var ignorer = new ValidationsIgnorer())
            {
                // The ID column fills both ID and IDNotification, and Status is one byte cast to
                // NotificationStatus. With the SQL Server rows, a null or 1900-01-01
                // DateOfRevalidation arrives as DateTime.MinValue.
                return new RevalidatedKeyNotification
                {
                    IDSystem         = rows.GetInteger(IDSystem),
                    ID               = rows.GetInteger(ID),
                    IDNotification   = rows.GetInteger(ID),
                    IDKey            = rows.GetInteger(IDKey),
                    Status           = (ElvoTor.Types.Notifications.NotificationStatus)rows.GetByte(Status),
                    DateOfRevalidation =rows.GetDateTime(DateOfRevalidation),
                };
            }
        }
    }
}
