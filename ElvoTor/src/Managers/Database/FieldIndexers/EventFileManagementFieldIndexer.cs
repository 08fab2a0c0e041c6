/*
 * Turns the rows of a file-management event query into EventFileManagement objects.
 * GenerateFieldIndexes resolves the column positions once per result set. Read then builds an
 * object from the current row, converting the stored EventType text to the enum through
 * ParseEventFileManagementType. As in the other indexers, IsInitialized looks only at the IDSystem
 * position.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Events;
using System;
using System.Text;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class EventFileManagementFieldIndexer : IDatabaseFieldIndexer
    {
        /*Index de campos para los eventos de gestión de ficheros*/
        public int IDSystem    = -1;
        public int IDEvent     = -1;
        public int MKS         = -1;
        public int EventType   = -1;
        public int FileName    = -1;
        public int DateTime    = -1;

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
            IDSystem     = rows.GetFieldIndex("IDSystem");
            IDEvent      = rows.GetFieldIndex("IDEvent");
            MKS          = rows.GetFieldIndex("MKS");
            EventType    = rows.GetFieldIndex("EventType");
            FileName     = rows.GetFieldIndex("FileName");
            DateTime     = rows.GetFieldIndex("DateTime");
        }
        public EventFileManagement Read(IDatabaseRows rows)
        {
            // The ValidationsIgnorer lives until Read returns, so the whole object, constructor
            // call included, is built inside its scope.
            using (var ignorer = new ValidationsIgnorer())
            {
                int idSystem                           = rows.GetInteger(IDSystem);
                // The event type is parsed before the object is created because the constructor
                // takes it as an argument, besides the EventType property being set. GetString
                // returns "" for a null column, and that parses to None.
                EventFileManagementType eventType      = ParseEventFileManagementType(rows.GetString(EventType));

                return new EventFileManagement(eventType, IDSystem)
                {
                    IDSystem           = idSystem,
                    IDEvent            = rows.GetInteger(IDEvent),
                    MKS                = rows.GetString(MKS),
                    EventType          = eventType,
                    FileName           = rows.GetString(FileName),
                    DateTime           = rows.GetDateTime(DateTime),
                };
            }
        }

        /// <summary>
        /// Matches the text exactly and case-sensitively against the ten known names, after
        /// GetString has trimmed trailing spaces and removed quote characters. Anything else, such
        /// as "importxml" or an empty string, yields EventFileManagementType.None instead of an
        /// error, so unknown types are not rejected here.
        /// </summary>
        private EventFileManagementType ParseEventFileManagementType(string v)
        {
            switch (v)
            {
                case "ImportA2B":               return EventFileManagementType.ImportA2B;
                case "ImportELS":               return EventFileManagementType.ImportELS;
                case "ImportELSExtension":      return EventFileManagementType.ImportELSExtension;
                case "ImportXML":               return EventFileManagementType.ImportXML;
                case "ImportXMLExtension":      return EventFileManagementType.ImportXMLExtension;
                case "ExportXML":               return EventFileManagementType.ExportXML;
                case "CreateSingleBackup":      return EventFileManagementType.CreateSingleBackup;
                case "RestoreSingleBackup":     return EventFileManagementType.RestoreSingleBackup;
                case "CreateFullBackup":        return EventFileManagementType.CreateFullBackup;
                case "RestoreFullBackup":       return EventFileManagementType.RestoreFullBackup;
                default:                        return EventFileManagementType.None; 

            }
        }
    }
}
