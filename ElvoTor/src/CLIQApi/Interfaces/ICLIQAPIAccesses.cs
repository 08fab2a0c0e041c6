/*
 * Declares LOAL operations over a PD port: deleting the full list, adding single cylinders, and
 * building a delta LOAL by index. The delta is then flushed with counts of added and deleted
 * cylinders, and a CRC query is also provided.
 */
using ElvoTor.CLIQApi.Types;
using System.Collections.Generic;

namespace ElvoTor.CLIQApi.Interfaces
{
    public interface ICLIQAPIAccesses
    {

        void DeleteFullLOAL(CLIQAPIPDPort pdPort);

        void AddCylinderToLOAL(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);

        /// <summary>
        /// The _ShortSID variants take the same arguments as their counterparts.
        /// </summary>
        void AddCylinderToLOAL_ShortSID(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);

        /// <summary>
        /// Delta deletion takes parallel lists of groups and UIDs, while delta addition takes one
        /// group with a list of UIDs.
        /// </summary>
        void DeleteCylinderDeltaLOAL(CLIQAPIPDPort pdPort, int index, List<int> cylinderGroups, List<int> cylinderUIDs);

        void AddCylinderToDeltaLOAL(CLIQAPIPDPort pdPort, int index, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, List<int> cylinderUIDs);

        void AddCylinderToDeltaLOAL_ShortSID(CLIQAPIPDPort pdPort, int index, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, List<int> cylinderUIDs);

        void FlushDeltaLOAL(CLIQAPIPDPort pdPort, int addedCylinders, int deletedCylinders);

        /// <summary>
        /// Returns the DLOAL CRC
        /// </summary>
        int DeltaLOALCRC(CLIQAPIPDPort pdPort, ushort crc);
    }
}
