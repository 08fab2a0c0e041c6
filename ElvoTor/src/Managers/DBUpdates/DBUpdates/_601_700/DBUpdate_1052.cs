/*
 * Recovers encrypted firmware rows for the systems that the backup storage query lists. The system
 * IDs are first copied out of the result set. Each system's backwards-storage document is then
 * loaded through the same connection, and only ELS documents are processed. For each firmware item
 * in a document, the stored type code is mapped to an EncryptedFirmwareType and the item is
 * checked against what has already been written for that type. It is written through the
 * CreateEncryptedFirmware procedure, with its firmware text decoded from hex, if nothing of that
 * type has been written yet or its version is higher. The four per-type holders are the only state
 * shared across items, and they are created anew for each system.
 */
using System.Collections.Generic;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel;
using ElvoTor.Types.EncryptedFirmwares;
using System.Linq;
using ElvoTor.DataModel.SubModel;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(1052, "Recover encypted firmwares from systems imported in version 2")]
    public class DBUpdate_1052 : DBUpdateBase
    {
        public DBUpdate_1052() { }

        /// <summary>
        /// Nothing here catches exceptions, so a malformed number or hex string in any document
        /// stops the update at that item.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Each row holds one system ID in column 0: the systems with a backwards-storage
            // document, as update 540 reads them. The IDs are copied into a list before any
            // further queries run.
            IDatabaseRows rows = connection
                .CreateQuery(Properties.Resources.ALT_BackupStorageFileNamesBySystem)
                .ExecuteQuery();

            // The row count bounds both the read loop and the per-system loop, so each listed
            // system is visited once, in query order.
            int totalElsTmlImported = rows.CountRows();
            List<int> ls = new List<int>();

            for (int i = 0; i < totalElsTmlImported; i++)
            {
                // The current row's column 0 is read before NextRow advances, so the first row is
                // read without a prior NextRow call.
                int ideLS = rows.GetInteger(0);
                ls.Add(ideLS);
                rows.NextRow();
            }
            rows.Close();


            // The service is resolved once and reused for every system.
            IBackwardsStorageManager backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();
            IEncryptedFirmwaresTransceiver encryptedFirmwaresTransceiver = ServiceLocator.Current.GetService<IEncryptedFirmwaresTransceiver>();

            for(int count = 0; count < totalElsTmlImported; count++)
            {
                int idSystem = ls[count];
                // New holders are made for each system, so a firmware written for one system never
                // holds back an item of another. Within a system, each holder keeps the last item
                // of its type that was written, and CompareAndReplaceFW checks each candidate
                // against it.
                EncryptedFirmware FWKey = new EncryptedFirmware() { };
                EncryptedFirmware FWCylinder = new EncryptedFirmware() { };
                EncryptedFirmware FWCKey = new EncryptedFirmware() { };
                EncryptedFirmware FWDownloader = new EncryptedFirmware() { };

                ElvoTor.Managers.BackwardsStorage.DataModel.BackwardsStorageDocument bDocument = backwardsStorageManager.GetDocumentInDatabase(idSystem, connection);
                
                // Only documents of type ELS are handled; any other type matches no case, and that
                // system gets no firmware rows.
                switch (bDocument.DocumentType)
                {
                    case ElvoTor.Managers.BackwardsStorage.Types.BackwardsStorageDocumentType.ELS:
                        {
                            // Get the list of all fw inside of this document
                            List<string> types = bDocument.GetItemsField("EncryptedFirmwareType");
                            // Each field list is indexed with the same i as types, so the lists
                            // must line up item by item and be at least as long as types.
                            List<string> versionsMajor = bDocument.GetItemsField("EncryptedFirmwareVersionMajor");
                            List<string> versionsMinor = bDocument.GetItemsField("EncryptedFirmwareVersionMinor");
                            List<string> versionsStamp = bDocument.GetItemsField("EncryptedFirmwareVersionStamp");
                            List<string> firmwares = bDocument.GetItemsField("EncryptedFirmware");

                            for (int i = 0; i < types.Count; i++)
                            {
                                // The type field holds a numeric code as text; Convert.ToInt16
                                // throws on non-numeric text or on a value outside the short
                                // range.
                                EncryptedFirmwareType fwType = ReadEncryptedFirmwareType(System.Convert.ToInt16(types[i]));
                                EncryptedFirmware toRecover = null;

                                // fromSystem carries this item's version for the comparison only;
                                // what gets saved is built separately below.
                                EncryptedFirmware fromSystem = new EncryptedFirmware()
                                {
                                    IDSystem = idSystem,
                                    Type = fwType,
                                    Firmware = System.Text.Encoding.ASCII.GetBytes(firmwares[i]),
                                    Version = new FirmwareVersion()
                                    {
                                        Major = System.Convert.ToInt32(versionsMajor[i]),
                                        Minor = System.Convert.ToInt32(versionsMinor[i]),
                                        Stamp = System.Convert.ToInt32(versionsStamp[i]),
                                    }
                                };

                                bool recoverFW = false;

                                // A code that maps to None matches no case, so toRecover stays
                                // null and recoverFW stays false, and the item is skipped.
                                switch(fwType)
                                {
                                    case EncryptedFirmwareType.Key:
                                        toRecover = FWKey;
                                        // Compare with existing
                                        recoverFW = CompareAndReplaceFW(toRecover, fromSystem);
                                        break;
                                    case EncryptedFirmwareType.Cylinder:
                                        toRecover = FWCylinder;
                                        // Compare with existing
                                        recoverFW = CompareAndReplaceFW(toRecover, fromSystem);
                                        break;
                                    case EncryptedFirmwareType.CKey:
                                        toRecover = FWCKey;
                                        // Compare with existing
                                        recoverFW = CompareAndReplaceFW(toRecover, fromSystem);
                                        break;
                                    case EncryptedFirmwareType.Downloader:
                                        toRecover = FWDownloader;
                                        // Compare with existing
                                        recoverFW = CompareAndReplaceFW(toRecover, fromSystem);
                                        break;
                                }


                                // If changed save it
                                if (recoverFW)
                                {
                                    // Copying the item into the holder makes it the reference that
                                    // later items of the same type in this document must beat.
                                    toRecover.IDSystem = idSystem;
                                    toRecover.Type = fwType;
                                    toRecover.Version.Major = System.Convert.ToInt32(versionsMajor[i]);
                                    toRecover.Version.Minor = System.Convert.ToInt32(versionsMinor[i]);
                                    toRecover.Version.Stamp = System.Convert.ToInt32(versionsStamp[i]);
                                    toRecover.Firmware = System.Text.Encoding.UTF8.GetBytes(firmwares[i]);

                                    // The firmware text is hex with two characters per byte, so
                                    // its length must be even. For example, "0A1F" gives a 2-byte
                                    // array, and the loop stores 0x0A at index 0 and 0x1F at index
                                    // 1.
                                    byte[] f2Sav = new byte[firmwares[i].Length / 2];

                                    for (int j = 0; j < firmwares[i].Length; j+=2)
                                    {
                                        f2Sav[j / 2] = System.Convert.ToByte(firmwares[i].Substring(j, 2), 16);
                                    }


                                    // Save it on the database
                                    int affected = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.EncryptedFirmwares.CreateEncryptedFirmware)
                                        .AddParameter(ElvoTor.Managers.Database.DBProcedures.ProcedureArguments.CreateEncryptedFirmwareArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, idSystem)
                                        .AddParameter(ElvoTor.Managers.Database.DBProcedures.ProcedureArguments.CreateEncryptedFirmwareArguments.TypeArgument, DatabaseParameterFieldType.Byte, (byte)fwType)
                                        .AddParameter(ElvoTor.Managers.Database.DBProcedures.ProcedureArguments.CreateEncryptedFirmwareArguments.VersionMajorArgument, DatabaseParameterFieldType.Integer, System.Convert.ToInt32(versionsMajor[i]))
                                        .AddParameter(ElvoTor.Managers.Database.DBProcedures.ProcedureArguments.CreateEncryptedFirmwareArguments.VersionMinorArgument, DatabaseParameterFieldType.Integer, System.Convert.ToInt32(versionsMinor[i]))
                                        .AddParameter(ElvoTor.Managers.Database.DBProcedures.ProcedureArguments.CreateEncryptedFirmwareArguments.VersionStampArgument, DatabaseParameterFieldType.Integer, System.Convert.ToInt32(versionsStamp[i]))
                                        .AddParameter(ElvoTor.Managers.Database.DBProcedures.ProcedureArguments.CreateEncryptedFirmwareArguments.FirmwareArgument, DatabaseParameterFieldType.ByteArray, f2Sav)
                                        .Execute();
                                }
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Maps the stored type code to a firmware type: 16 gives Downloader, 32 and 64 both give
        /// CKey, 65 gives Key and 96 gives Cylinder. Every other code gives None, which Execute
        /// skips.
        /// </summary>
        private EncryptedFirmwareType ReadEncryptedFirmwareType(short value)
        {
            switch (value)
            {
                case 16:
                    return EncryptedFirmwareType.Downloader;
                case 32:
                    return EncryptedFirmwareType.CKey;
                case 64:
                    return EncryptedFirmwareType.CKey;
                case 65:
                    return EncryptedFirmwareType.Key;
                case 96:
                    return EncryptedFirmwareType.Cylinder;
                default:
                    return EncryptedFirmwareType.None;
            }
        }

        /// <summary>
        /// Decides whether newOne should be written. It returns true if current holds no firmware
        /// bytes. Otherwise it compares versions field by field, Major first, then Minor, then
        /// Stamp, and the first unequal field decides. For example, current 2.1.5 against new 2.3.0
        /// ties on Major and returns true on Minor, while a new 2.1.5 ties on all three fields and
        /// falls through to false.
        /// </summary>
        private bool CompareAndReplaceFW(EncryptedFirmware current, EncryptedFirmware newOne)
        {
            if (!CheckIsSavedFirmware(current)) return true;
            if (newOne.Version.Major > current.Version.Major) return true;
            if (newOne.Version.Major < current.Version.Major) return false;
            if (newOne.Version.Minor > current.Version.Minor) return true;
            if (newOne.Version.Minor < current.Version.Minor) return false;
            if (newOne.Version.Stamp > current.Version.Stamp) return true;
            if (newOne.Version.Stamp < current.Version.Stamp) return false;

            return false;
        }

        /// <summary>
        /// A holder counts as saved only when it exists and carries a non-empty firmware array; a
        /// null object, a null array and a zero-length array all return false.
        /// </summary>
        private bool CheckIsSavedFirmware(EncryptedFirmware fw)
        {
            if (fw == null) return false;
            if (fw.Firmware == null) return false;
            if (fw.Firmware.Length == 0) return false;


            return true;
        }
    }
}
