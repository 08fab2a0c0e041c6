/*
 * Reads one row into a CylinderFirmwareUpgradeSessionItem, which describes one cylinder's command
 * within an upgrade session. GenerateFieldIndexes caches eleven column positions for Read to use;
 * calling Read first would pass -1 to every getter. Byte columns supply the command codes, the
 * active firmware and the side. Three integer columns are written into the item's firmware
 * version.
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
    public class CylinderFirmwareUpgradeSessionItemFieldIndexer : IDatabaseFieldIndexer
    {
        public int IDSystem = -1;
        public int ID = -1;
        public int IDSession = -1;
        public int IDCylinder = -1;
        public int Command = -1;
        public int CommandResult = -1;
        public int ActiveFirmware = -1;
        public int FirmwareVersionMajor = -1;
        public int FirmwareVersionMinor = -1;
        public int FirmwareVersionStamp = -1;
        public int Side = -1;

        public CylinderFirmwareUpgradeSessionItemFieldIndexer() { }

        public bool IsInitialized
        {
            // IDSystem alone marks the indexer as ready; the other ten indexes are not checked.
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            IDSession = rows.GetFieldIndex("IDSession");
            IDCylinder = rows.GetFieldIndex("IDCylinder");
            Command = rows.GetFieldIndex("Command");
            CommandResult = rows.GetFieldIndex("CommandResult");
            ActiveFirmware = rows.GetFieldIndex("ActiveFirmware");
            FirmwareVersionMajor = rows.GetFieldIndex("FirmwareVersionMajor");
            FirmwareVersionMinor = rows.GetFieldIndex("FirmwareVersionMinor");
            FirmwareVersionStamp = rows.GetFieldIndex("FirmwareVersionStamp");
            Side = rows.GetFieldIndex("Side");
        }

        public CylinderFirmwareUpgradeSessionItem Read(IDatabaseRows rows)
        {
            using (var vignorer = new ValidationsIgnorer())
            {
                // Command and CommandResult stay raw bytes, while ActiveFirmware and Side are cast
                // to enums without a range check. The FirmwareVersion block has no new, so it sets
                // Major, Minor and Stamp on the value the new item already holds, and the item
                // must set that member up itself. For example, column values 2, 5 and 17 give
                // Major 2, Minor 5 and Stamp 17.
                return new CylinderFirmwareUpgradeSessionItem
                {
                    IDSystem = rows.GetInteger(IDSystem),
                    ID = rows.GetInteger(ID),
                    IDSession = rows.GetInteger(IDSession),
                    IDCylinder = rows.GetInteger(IDCylinder),
                    Command = rows.GetByte(Command),
                    CommandResult = rows.GetByte(CommandResult),
                    ActiveFirmware = (CylinderFirmwareUpgradeActiveFirmware)rows.GetByte(ActiveFirmware),
                    FirmwareVersion =
                    {
                        Major = rows.GetInteger(FirmwareVersionMajor),
                        Minor = rows.GetInteger(FirmwareVersionMinor),
                        Stamp = rows.GetInteger(FirmwareVersionStamp)
                    },
                    Side = (ElvoTor.Types.Cylinders.CylinderSide)rows.GetByte(Side)
                };
            }
        }
    }
}
