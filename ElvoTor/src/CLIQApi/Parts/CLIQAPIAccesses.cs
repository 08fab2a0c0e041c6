using System.Collections.Generic;
using ElvoTor.CLIQApi.CLIQAPICommands.Accesses;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Writes the list of allowed cylinders (LOAL) and its delta to a key. Every command uses
    /// SessionKeyA3; a cylinder goes in with the SID of its group.
    /// </summary>
    public class CLIQAPIAccesses : CLIQAPIBase, ICLIQAPIAccesses
    {
        private ICLIQAPISettings _CLIQApiSettings;
        private ICLIQAPIGroups _CLIQApiGroups;

        public CLIQAPIAccesses()
        {
        }

        private ICLIQAPISettings CLIQApiSettings =>
            this._CLIQApiSettings
            ?? (this._CLIQApiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        private ICLIQAPIGroups CLIQApiGroups =>
            this._CLIQApiGroups
            ?? (this._CLIQApiGroups = ServiceLocator.Current.GetService<ICLIQAPIGroups>());

        public void DeleteFullLOAL(CLIQAPIPDPort pdPort)
        {
            var cmd = new CLIQAPIDeleteFullLOALCommand(this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        public void AddCylinderToLOAL(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID)
        {
            ProtectedBytes sid = this.GetCylinderSID(pdPort, idSystem, cylinderFCode, cylinderGroup);
            var cmd = new CLIQAPIAddCylinderToLOALCommand(cylinderGroup, cylinderUID, sid, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        public void AddCylinderToLOAL_ShortSID(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID)
        {
            ProtectedBytes sid = new CLIQAPIUtils().MakeSIDShortSID(this.GetCylinderSID(pdPort, idSystem, cylinderFCode, cylinderGroup));
            var cmd = new CLIQAPIAddCylinderToLOALCommand(cylinderGroup, cylinderUID, sid, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        public void DeleteCylinderDeltaLOAL(CLIQAPIPDPort pdPort, int index, List<int> cylinderGroups, List<int> cylinderUIDs)
        {
            var cmd = new CLIQAPIDeleteCylinderFromDeltaLOALCommand(index, cylinderGroups, cylinderUIDs, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        public void AddCylinderToDeltaLOAL(CLIQAPIPDPort pdPort, int index, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, List<int> cylinderUIDs)
        {
            ProtectedBytes sid = this.GetCylinderSID(pdPort, idSystem, cylinderFCode, cylinderGroup);
            var cmd = new CLIQAPIAddCylinderToDeltaLOALCommand(index, cylinderGroup, cylinderUIDs, sid, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        public void AddCylinderToDeltaLOAL_ShortSID(CLIQAPIPDPort pdPort, int index, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, List<int> cylinderUIDs)
        {
            ProtectedBytes sid = new CLIQAPIUtils().MakeSIDShortSID(this.GetCylinderSID(pdPort, idSystem, cylinderFCode, cylinderGroup));
            var cmd = new CLIQAPIAddCylinderToDeltaLOALCommand(index, cylinderGroup, cylinderUIDs, sid, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        public void FlushDeltaLOAL(CLIQAPIPDPort pdPort, int addedCylinders, int deletedCylinders)
        {
            var cmd = new CLIQAPIFlushDeltaLOALCommand(addedCylinders, deletedCylinders, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        public int DeltaLOALCRC(CLIQAPIPDPort pdPort, ushort crc)
        {
            var cmd = new CLIQAPIDeltaLOALCRCCommand(crc, this.CLIQApiSettings.SessionKeyA3);
            return cmd.Send(pdPort);
        }

        private ProtectedBytes GetCylinderSID(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup)
        {
            return this.CLIQApiGroups.GetGroupSID(idSystem, cylinderFCode, cylinderGroup, this.CLIQApiSettings.IDAuthenticatedSystemKey);
        }
    }
}
