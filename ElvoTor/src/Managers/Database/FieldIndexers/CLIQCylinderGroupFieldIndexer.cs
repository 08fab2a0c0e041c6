using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using System;
using System.Text;
using ElvoTor.Types.CylinderGroups;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Caches column positions for cylinder group queries. GenerateFieldIndexes must run on the
    /// result before Read is called.
    /// </summary>
    public class CLIQCylinderGroupFieldIndexer : IDatabaseFieldIndexer
    {
        /*Index de campos para los grupos de cilindros*/
        public int IDSystem = -1;
        public int ID = -1;
        public int IDExternal = -1;
        public int Name = -1;
        public int DeviceType = -1;
        public int FuturePlanned = -1;
        public int GR = -1;
        public int AccessesIndex = -1;
        /// <summary>
        /// Only IDSystem is checked. A query missing any other column still counts as initialized
        /// and fails later in Read.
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
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            IDExternal = rows.GetFieldIndex("IDExternal");
            Name = rows.GetFieldIndex("Name");
            DeviceType = rows.GetFieldIndex("DeviceType");
            FuturePlanned = rows.GetFieldIndex("FuturePlanned");
            GR = rows.GetFieldIndex("GR");
            AccessesIndex = rows.GetFieldIndex("AccessesIndex");
        }

        /// <summary>
        /// Lee el grupo de cilindros de los resultados de la query
        /// </summary>
        /// <param name="rows">Resultados de la Query</param>
        /// <returns>Objeto CLIQCylinderGroup</returns>
        public CLIQCylinderGroup Read( IDatabaseRows rows)
        { 
            using (var ignorer = new ValidationsIgnorer())
            {
                return new CLIQCylinderGroup
                {
                    IDSystem = rows.GetInteger(IDSystem),
                    ID = rows.GetInteger(ID), 
                    IDExternal = rows.GetString(IDExternal),
                    Name = rows.GetString(Name),
                    DeviceType = (CLIQCylinderGroupDeviceType)rows.GetByte(DeviceType),
                    FuturePlanned = rows.GetBoolean(FuturePlanned),
                    GR = rows.GetInteger(GR),
                    AccessesIndex = rows.GetInteger(AccessesIndex)
                };
            }
        }
    }
}
