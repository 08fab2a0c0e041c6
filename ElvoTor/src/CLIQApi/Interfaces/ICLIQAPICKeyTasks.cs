using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Queues tasks in an electronic key (CKey) and reads back their results. The write methods
    /// return a result whose enum is OK, LOTFull or Error. LOTFull means the key has no free task
    /// slot, so the caller should read or delete tasks before writing more.
    /// </summary>
    public interface ICLIQAPICKeyTasks
    {
        /// <summary>
        /// Writes a task to the CKey - add key to LAK
        /// </summary>
        /// <param name="pdPort">Source port of the message: CLIQAPIPDPort.SystemKey or CLIQAPIPDPort.Key or CLIQAPIPDPort.Cylinder (in this case, the CKey is directly connected to the cylinder)</param>
        /// <param name="idSystem">ID of system in CKey database</param>
        /// <param name="cylinderFCode">Cylinder fcode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="electronicKeyFCode">Electronic key fcode</param>
        /// <param name="electronicKeyGroup">Electronic key group</param>
        /// <param name="electronicKeyUID">Electronic key UID</param>
        /// <returns>ElvoTor.CLIQApi.Parts.DataModel.CLIQAPIWriteTaskToCKeyResultInformation.ResultEnum.OK or .LOTFull or .Error</returns>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOAK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID);
        
        /// <summary>
        /// Writes a task to the CKey - add key to LAK - short SID
        /// </summary>
        /// <param name="pdPort">Source port of the message: CLIQAPIPDPort.SystemKey or CLIQAPIPDPort.Key or CLIQAPIPDPort.Cylinder (in this case, the CKey is directly connected to the cylinder)</param>
        /// <param name="idSystem">ID of system in CKey database</param>
        /// <param name="cylinderFCode">Cylinder fcode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="electronicKeyFCode">Electronic key fcode</param>
        /// <param name="electronicKeyGroup">Electronic key group</param>
        /// <param name="electronicKeyUID">Electronic key UID</param>
        /// <returns>ElvoTor.CLIQApi.Parts.DataModel.CLIQAPIWriteTaskToCKeyResultInformation.ResultEnum.OK or .LOTFull or .Error</returns>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOAK_ShortSID(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID);

        /// <summary>
        /// Writes a task to the CKey - delete key from LAK
        /// </summary>
        /// <param name="pdPort">Source port of the message: CLIQAPIPDPort.SystemKey or CLIQAPIPDPort.Key or CLIQAPIPDPort.Cylinder (in this case, the CKey is directly connected to the cylinder)</param>
        /// <param name="idSystem">ID of system in CKey database</param>
        /// <param name="cylinderFCode">Cylinder fcode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="electronicKeyFCode">Electronic key fcode</param>
        /// <param name="electronicKeyGroup">Electronic key group</param>
        /// <param name="electronicKeyUID">Electronic key UID</param>
        /// <returns>ElvoTor.CLIQApi.Parts.DataModel.CLIQAPIWriteTaskToCKeyResultInformation.ResultEnum.OK or .LOTFull or .Error</returns>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyFromLOAK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID, bool nkLotTask = false);

        /// <summary>
        /// Writes a task to the CKey - add key group to LAK
        /// </summary>
        /// <param name="pdPort">Source port of the message: CLIQAPIPDPort.SystemKey or CLIQAPIPDPort.Key or CLIQAPIPDPort.Cylinder (in this case, the CKey is directly connected to the cylinder)</param>
        /// <param name="idSystem">ID of system in CKey database</param>
        /// <param name="cylinderFCode">Cylinder fcode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="keyGroupFCode">Key group fcode</param>
        /// <param name="keyGroupGroup">Key group group</param>
        /// <returns>ElvoTor.CLIQApi.Parts.DataModel.CLIQAPIWriteTaskToCKeyResultInformation.ResultEnum.OK or .LOTFull or .Error</returns>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyGroupToLOAK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyGroupFCode, int keyGroupGroup);
        
        /// <summary>
        /// Writes a task to the CKey - add key group to LAK - short SID
        /// </summary>
        /// <param name="pdPort">Source port of the message: CLIQAPIPDPort.SystemKey or CLIQAPIPDPort.Key or CLIQAPIPDPort.Cylinder (in this case, the CKey is directly connected to the cylinder)</param>
        /// <param name="idSystem">ID of system in CKey database</param>
        /// <param name="cylinderFCode">Cylinder fcode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="keyGroupFCode">Key group fcode</param>
        /// <param name="keyGroupGroup">Key group group</param>
        /// <returns>ElvoTor.CLIQApi.Parts.DataModel.CLIQAPIWriteTaskToCKeyResultInformation.ResultEnum.OK or .LOTFull or .Error</returns>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyGroupToLOAK_ShortSID(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyGroupFCode, int keyGroupGroup);

        /// <summary>
        /// Writes a task to the CKey - delete key group from LAK
        /// </summary>
        /// <param name="pdPort">Source port of the message: CLIQAPIPDPort.SystemKey or CLIQAPIPDPort.Key or CLIQAPIPDPort.Cylinder (in this case, the CKey is directly connected to the cylinder)</param>
        /// <param name="idSystem">ID of system in CKey database</param>
        /// <param name="cylinderFCode">Cylinder fcode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="keyGroupFCode">Key group fcode</param>
        /// <param name="keyGroupGroup">Key group group</param>
        /// <returns>ElvoTor.CLIQApi.Parts.DataModel.CLIQAPIWriteTaskToCKeyResultInformation.ResultEnum.OK or .LOTFull or .Error</returns>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyGroupFromLOAK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode keyGroupFCode, int keyGroupGroup);

        /// <summary>
        /// Writes a task to the CKey - add key to LOUK
        /// </summary>
        /// <param name="idSystem">ID of system in CKey database</param>
        /// <param name="cylinderFCode">Cylinder fcode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="electronicKeyFCode">Electronic key fcode</param>
        /// <param name="electronicKeyGroup">Electronic key group</param>
        /// <param name="electronicKeyUID">Electronic key UID</param>
        /// <returns>ElvoTor.CLIQApi.Parts.DataModel.CLIQAPIWriteTaskToCKeyResultInformation.ResultEnum.OK or .LOTFull or .Error</returns>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOUK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID, bool nkLotTask = false);
        
        /// <summary>
        /// Writes a task to the CKey - delete key from LOUK
        /// </summary>
        /// <param name="idSystem">ID of system in CKey database</param>
        /// <param name="cylinderFCode">Cylinder fcode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="electronicKeyFCode">Electronic key fcode</param>
        /// <param name="electronicKeyGroup">Electronic key group</param>
        /// <param name="electronicKeyUID">Electronic key UID</param>
        /// <returns>ElvoTor.CLIQApi.Parts.DataModel.CLIQAPIWriteTaskToCKeyResultInformation.ResultEnum.OK or .LOTFull or .Error</returns>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyFromLOUK(CLIQAPIPDPort pdPort, int idSystem, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID);

        /* NOTE! Go to the ICLIQAPIKeys to verify if cKey is enabled ! */
        /// <summary>
        /// Delete ckey task at taskMark position
        /// </summary>
        /// <param name="taskMark">task mark</param>
        /// <returns>CLIQAPIDeleteTaskFromCKeyResult</returns>
        CLIQAPIDeleteTaskFromCKeyResult DeleteCKeyTask(CLIQAPIPDPort pdPort, short taskMark);

        /* NOTE! Go to the ICLIQAPIKeys to verify if cKey is enabled ! */
        /// <summary>
        /// Read task from taskMark position and uploads the results to the electronic key
        /// </summary>
        /// <param name="taskMark">task mark</param>
        /// <returns>CLIQAPIReadTaskFromCKeyResultInformation</returns>
        CLIQAPIReadTaskFromCKeyResultInformation ReadCKeyTask(CLIQAPIPDPort pdPort, short taskMark);

        /// <summary>
        /// CKey replacement key task.
        /// </summary>
        /// <param name="taskMark">task mark</param>
        CLIQAPIReadTaskFromCKeyResultInformation ReadReplacementKeyTask(short taskMark);

        /// <summary>
        /// Read task from taskMark position and dataBlock
        /// </summary>
        /// <param name="taskMark">task mark</param>
        /// <param name="dataBlock">data block</param>
        /// <returns>CLIQAPIReadTaskFromCKeyResultInformation</returns>
        CLIQAPIReadTaskFromCKeyResultInformation ReadCKeyTaskDataBlock(CLIQAPIPDPort pdPort, short taskMark, short dataBlock);

        /// <summary>
        /// Delete ckey LOT
        /// </summary>
        /// <param name="pdPort">Port: PD or CKey or Wall.</param>
        void DeleteCKeyLOT(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Deletes key CKey.
        /// </summary>
        void DeleteKeyLOT();

        /// <summary>
        /// Sends cilynder list sizes.
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="cylinderListSizes">Value to write in the ASIC</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskWriteCylinderListSizes(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIWriteCylinderListSizes cylinderListSizes, int cylinderAsicVersion);
           
        /// <summary>
        /// Reads cilynder list sizes.
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCylinderListSizes(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);
                
        /// <summary>
        /// Task - read cylinder audit trail (new feature only for ASIC 4)
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="numberAudits">Number of audits to read</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCylinderAuditTrail(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, int numberAudits);

        /// <summary>
        /// Task - write C-options (only DProtect), only suitable for C keys
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="cOptions">C-options - 8 bytes</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskWriteCOptions(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, byte[] cOptions);

        /// <summary>
        /// Task - read C-options (only DProtect), only suitable for C keys
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCOptions(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);
        
        /// <summary>
        /// Task - Read firmware version from electronic key
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadFirmwareVersion(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);
        
        /// <summary>
        /// Task - Send firmware version to electronic key
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        /// <param name="majorVersion">Major version</param>
        /// <param name="minorVersion">Minor version</param>
        /// <param name="buildVersion">Build version</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskSendFirmwareVersionAndImageType(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, int majorVersion, int minorVersion, int buildVersion, int imageType);

        /// <summary>
        /// Task - Download firmware page
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDownloadPage(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);

        /// <summary>
        /// Task - Verify firmware
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskVerifyFirmware(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);
        
        /// <summary>
        /// Task - Set line mode (for downloader)
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskSetLineMode(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);
        
        /// <summary>
        /// Task - Download firmware page with activate app
        /// </summary>
        /// <param name="cylinderFCode">Cylinder FCode</param>
        /// <param name="cylinderGroup">Cylinder group</param>
        /// <param name="cylinderUID">Cylinder UID</param>
        CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDownloadPageActivateApp(CLIQAPIPDPort pdPort, CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID);
    }
}
