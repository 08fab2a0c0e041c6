/*
 * Copies the remote PDs listed in each system's backwards-compatibility document into
 * [remotePDs].[remotePDs], then sets that system's NextIDRemotePD counter one past the highest
 * device number imported. Execute first reads every system ID into a list and closes the reader.
 * It then loads one document per system on the same connection, through the
 * IBackwardsStorageManager from the service locator. Each document holds parallel lists indexed by
 * PD position, and GetFirmwareVersion picks one PD's firmware triple from a second set of lists.
 * An insert or counter update that does not report exactly one row stops the run with an
 * exception.
 */
using System;
using System.Collections.Generic;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(714, "Reimport from the Backwards compatibility the Remote PDs")]
    public class DBUpdate_714 : DBUpdateBase
    {
        public DBUpdate_714()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var listOfSystemIDs = new List<int>();

            var deviceRows = connection.CreateQuery("SELECT [ID] FROM" +
                " [systems].[systems]").ExecuteQuery();

            var numberOfRowsAffected = deviceRows.CountRows();
            
            // GetInteger(0) reads the current row and NextRow then advances. The loop runs exactly
            // CountRows times, and the second loop reuses that bound.
            for (var row = 0; row < numberOfRowsAffected; ++row)
            {
                var deviceID = deviceRows.GetInteger(0);
                listOfSystemIDs.Add(deviceID);
                var moveNext = deviceRows.NextRow();
            }

            // The reader is closed before any document load or command uses the connection.
            deviceRows.Close();

            var backwardsManager =
                            ServiceLocator.Current.GetService<IBackwardsStorageManager>();

            for (var row = 0; row < numberOfRowsAffected; ++row)
            {
                var deviceID = listOfSystemIDs[row];

                var document = backwardsManager.GetDocumentInDatabase(deviceID, connection);

                var remotePDs = document.GetItemsField<Int32>("DeviceList");

                // A system with a null or empty DeviceList is skipped, and its counter row is left
                // untouched.
                if (remotePDs != null && remotePDs.Count != 0)
                {
                    var listOfPDsDeviceID = document.GetItemsField<Int32>("DeviceList");
                    var listOfPDsNames = document.GetItemsField<String>("DeviceName");
                    var listOfPDsMarking = document.GetItemsField<String>("Marking");
                    var listOfPDsNumberOfMemories = document.GetItemsField<Byte>("NumberOfMemories");
                    var listOfPDsLength = document.GetItemsField<Int32>("PDDAUDCLength");
                    var listOfPDsWidht = document.GetItemsField<Int32>("PDDAUDCWidth");
                    var listOfPDsMACs = document.GetItemsField<String>("ETHERNETAddresses");
                    var listOfPDsFirmwareVersionNewCPLDM = document.GetItemsField<Int32>("FirmwareMajorCPLD2M");

                    var listOfPDsFirmwareVersionNewCPLDmn = document.GetItemsField<Int32>("FirmwareMinorCPLD2M");

                    var listOfPDsFirmwareVersionNewCPLDS = document.GetItemsField<Int32>("FirmwareStampCPLD2M");

                    var listOfPDsFirmwareVersionOldCPLDM = document.GetItemsField<Int32>("FirmwareMajorCPLD1");

                    var listOfPDsFirmwareVersionOldCPLDmn = document.GetItemsField<Int32>("FirmwareMinorCPLD1");

                    var listOfPDsFirmwareVersionOldCPLDS = document.GetItemsField<Int32>("FirmwareStampCPLD1");

                    // The DeviceList count bounds the loop, so every other list read above needs
                    // at least that many entries. A shorter list throws from its indexer and ends
                    // the update.
                    var numberOfPDs = listOfPDsDeviceID.Count;

                    // Starting at 1 keeps the stored counter at 2 or more, even when all device
                    // numbers are 0 or below. Example: DeviceList [4, 9, 2] gives highestID 9 and
                    // NextIDRemotePD 10.
                    var highestID = 1;

                    for (var i = 0; i < numberOfPDs; ++i)
                    {
                        // The search key is this PD's CPLD2M major number, or its CPLD2M minor
                        // number when the major is 0. The key is matched against the CPLD2M stamp
                        // list, and the CPLD1 triple at the matching position is used.
                        var currentFirmwareVersion = GetFirmwareVersion(listOfPDsFirmwareVersionNewCPLDS,
                            listOfPDsFirmwareVersionOldCPLDM,
                            listOfPDsFirmwareVersionOldCPLDmn,
                            listOfPDsFirmwareVersionOldCPLDS,
                            listOfPDsFirmwareVersionNewCPLDM[i],
                            listOfPDsFirmwareVersionNewCPLDmn[i]);

                        var command = connection.CreateCommand(StoredProcedureNames.RemotePDs.CreateRemotePD);

                        var systemIDParameter = command.AddParameter("SystemID", DatabaseParameterFieldType.Integer,
                            deviceID);

                        // IDExternal and DeviceID both get the PD's DeviceList number.
                        var idExternalParameter = command.AddParameter("IDExternal",
                            DatabaseParameterFieldType.Integer,
                            listOfPDsDeviceID[i]);

                        var deviceIDParameter = command.AddParameter("DeviceID", DatabaseParameterFieldType.Integer,
                            listOfPDsDeviceID[i]);

                        // The strings are trimmed and bound with the lengths from DataModelSizes.
                        // A null entry in the name, marking or MAC list throws on Trim.
                        var namesParameter = command.AddParameter("Name", DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.Name,
                            listOfPDsNames[i].Trim());

                        var markingsParameter = command.AddParameter("Marking", DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.Marking,
                            listOfPDsMarking[i].Trim());

                        var numberOfMemoriesParameter = command.AddParameter("NumberOfMemories", DatabaseParameterFieldType.Byte,
                            listOfPDsNumberOfMemories[i]);

                        var lengthParameter = command.AddParameter("SizeMMLength", DatabaseParameterFieldType.Integer,
                            listOfPDsLength[i]);

                        var widthParameter = command.AddParameter("SizeMMWidth", DatabaseParameterFieldType.Integer,
                            listOfPDsWidht[i]);

                        var macAddressParameter = command.AddParameter("MacAddress", DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.MACAddress,
                            listOfPDsMACs[i].Trim());

                        var majorParameter = command.AddParameter("FirmwareMajorNumber",
                            DatabaseParameterFieldType.Integer, currentFirmwareVersion.Major);

                        var minorParameter = command.AddParameter("FirmwareMinorNumber",
                            DatabaseParameterFieldType.Integer, currentFirmwareVersion.Minor);

                        var stampParameter = command.AddParameter("FirmwareStampNumber",
                            DatabaseParameterFieldType.Integer, currentFirmwareVersion.Stamp);

                        var result = command.Execute();

                        // Any count other than 1 aborts the whole update, and PDs inserted before
                        // the failure are not removed by this code.
                        if (result != 1)
                        {
                            throw new Exception("DB update 705 - Fail to re-import the PDs");
                        }

                        highestID = Math.Max(highestID, listOfPDsDeviceID[i]);
                    }

                    // This runs once per system, after all of that system's PDs are inserted, and
                    // highestID covers that system only.
                    var query = connection.CreateQuery("UPDATE [systemCounters].[systemCounters]" +
                        " SET" +
                        " [NextIDRemotePD] = @NextIDPD" +
                        " WHERE [IDSystem] = @ID");

                    var dbParameter1 = query.AddParameter("NextIDPD", DatabaseParameterFieldType.Integer,
                        highestID + 1);

                    var dbParameter2 = query.AddParameter("ID", DatabaseParameterFieldType.Integer,
                        deviceID);
                        
                    var result1 = query.Execute();

                    // No matching counter row, or more than one, aborts the update.
                    if (result1 != 1)
                    {
                        throw new Exception("DB update 705 - Fail to re-import the PDs");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the values at the first position where listOfSearchValues equals the key.
        /// Example: searchValue 0, fallBackValue 3 and listOfSearchValues [5, 3] give key 3, which
        /// matches index 1, so the method returns entry 1 of the major, minor and stamp lists.
        /// </summary>
        private FirmwareVersion GetFirmwareVersion(List<Int32> listOfSearchValues,
            List<Int32> listOfMajorNumbers, List<Int32> listOfMinorNumbers, List<Int32> listOfStampNumbers,
                            Int32 searchValue, Int32 fallBackValue)
        {
            var firmwareVersion = new FirmwareVersion();

            var searchParameter = searchValue;
            
            if (searchParameter == 0)
            {
                searchParameter = fallBackValue;
            }

            // The three result lists must reach the matched index.
            for (int count = listOfSearchValues.Count, i = 0; i < count; ++i)
            {
                if (searchParameter == listOfSearchValues[i])
                {
                    firmwareVersion.Major = listOfMajorNumbers[i];
                    firmwareVersion.Minor = listOfMinorNumbers[i];
                    firmwareVersion.Stamp = listOfStampNumbers[i];
                    break;
                }
            }

            // Without a match, the FirmwareVersion comes back as constructed, with no fields set
            // here.
            return firmwareVersion;
        }
    }
}
