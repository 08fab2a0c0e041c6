/*
 * Reads one row into a CylinderFirmwareUpgradeSession holding the system, session and key
 * identifiers plus the session time. GenerateFieldIndexes must first resolve the four column
 * positions by name. Read then fills the object in a single initializer inside a
 * ValidationsIgnorer scope.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using System.Runtime.CompilerServices;
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Utils;
using ElvoTor.DataModel.Validators;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class CylinderFirmwareUpgradeSessionFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDCKey = -1;
        public int SessionDateTime = -1;

        public CylinderFirmwareUpgradeSessionFieldIndexer() { }

        public bool IsInitialized
        {
            // Only IDSystem is tested, so readiness assumes the other three indexes were resolved
            // in the same call.
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            IDCKey = rows.GetFieldIndex("IDCKey");
            SessionDateTime = rows.GetFieldIndex("SessionDateTime");
        }

        public CylinderFirmwareUpgradeSession Read(IDatabaseRows rows)
        {
            using (var vignorer = new ValidationsIgnorer())
            {
                // The ValidationsIgnorer is disposed only after this object is fully built, just
                // before it is returned.
                return new CylinderFirmwareUpgradeSession
                {
                    IDSystem = rows.GetInteger(IDSystem),
                    ID = rows.GetInteger(ID),
                    IDCKey = rows.GetInteger(IDCKey),
                    SessionDateTime = rows.GetDateTime(SessionDateTime)
                };
            }
        }
    }
}
