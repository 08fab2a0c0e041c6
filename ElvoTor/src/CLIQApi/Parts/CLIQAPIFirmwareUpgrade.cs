/*
 * Uploads Intel HEX firmware to a device on a CLIQAPIPDPort, either directly over a serial port or
 * by staging it on a CKey, and afterwards stores which cylinders the CKey reports as upgraded. The
 * public methods read the firmware status and parse the hex text for version, image type, file
 * name, data size and a CRC header. They then send setup commands, open the serial port, and
 * stream the data as page packets grouped by 64-byte page. Each packet passes through a frame
 * builder with a running source counter and a send-and-wait loop that reads a framed answer inside
 * a polled 2000 ms window. The parser, record readers, CRC and receive code share instance fields
 * (read position, current record, CRC registers, receive buffer, poll timer), so one instance runs
 * one upgrade at a time, and each pass resets the position it reads from.
 */
namespace ElvoTor.CLIQApi.Parts
{
    using ElvoTor.Actions.Interfaces;
    using ElvoTor.CLIQApi.CLIQAPICommands;
    using ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks;
    using ElvoTor.CLIQApi.CLIQAPICommands.Information;
    using ElvoTor.CLIQApi.CLIQAPICommands.Programming;
    using ElvoTor.CLIQApi.CLIQAPICommands.Special;
    using ElvoTor.CLIQApi.Exceptions.ACK;
    using ElvoTor.CLIQApi.Exceptions.Communication;
    using ElvoTor.CLIQApi.Exceptions.Firmwares;
    using ElvoTor.CLIQApi.Exceptions.General;
    using ElvoTor.CLIQApi.Interfaces;
    using ElvoTor.CLIQApi.Parts.Base;
    using ElvoTor.CLIQApi.Parts.DataModel.Commands;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.DataModel;
    using ElvoTor.Types.Cylinders;
    using ElvoTor.Types.EncryptedFirmwares;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.Utils.Security;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Threading;
    using System.Transactions;

    /// <summary>
    /// Parser and serial link state live in fields that every download resets and then reuses, so
    /// calls on one instance must not overlap. The two service properties resolve their services on
    /// first use.
    /// </summary>
    public class CLIQAPIFirmwareUpgrade : CLIQAPIBase, ICLIQAPIFirmwareUpgrade
    {
        /// <summary>
        /// Command code of every page packet. The payload is the start address, low byte first,
        /// followed by the data bytes, so a full page carries 2 + 64 = 66 bytes.
        /// </summary>
        private const byte CMD_DOWNLOAD_PAGE = 22;
        /// <summary>
        /// Command code sent with an empty payload, at most once per download, by the non-extended
        /// page reader when it meets the first byte after a type 4 record.
        /// </summary>
        private const byte CMD_DOWNLOAD_SWITCH = 31;
        /// <summary>
        /// Error codes returned by the private serial and hex helpers and passed up as int results.
        /// The public methods only test a download result for nonzero, so the distinct values
        /// matter to the private callers alone.
        /// </summary>
        private const short ERROR_COMPORT_OPEN = 514;
        private const short ERROR_COMPORT_CLOSE = 516;
        private const short ERROR_TIMEOUT = 560;
        private const short ERROR_WRITE = 561;
        /// <summary>
        /// Result of the send-and-wait loop when its one attempt ends without a final answer:
        /// either the frame write failed, or the answer carried a listed code other than
        /// InProgress.
        /// </summary>
        private const short ERROR_RETRIES_EXCEEDED = 587;
        private const short ERROR_RESPONSE_KEY = 544;
        private const short ERROR_RESPONSE_ADDRESS = 545;
        private const short ERROR_RESPONSE_SOURCE = 546;
        private const short ERROR_RESPONSE_LENGTH = 547;
        private const short ERROR_RESPONSE_CHECKSUM = 548;
        private const short ERROR_INVALID_PORT = 596;
        /// <summary>
        /// Set by the record readers when the text runs out or a '#' starts a record. A file that
        /// ends with a type 1 record stops reading without setting it.
        /// </summary>
        private const short ERROR_HEX_END_OF_FILE = 608;
        /// <summary>
        /// Set when a record header claims more than 16 data bytes, the capacity of m_SOFLineData.
        /// </summary>
        private const short ERROR_HEX_LINE_TOO_LONG = 609;
        /// <summary>
        /// Set when a record's bytes, its checksum byte included, do not add up to 0 modulo 256.
        /// </summary>
        private const short ERROR_HEX_CHECKSUM = 610;
        /// <summary>
        /// Set by GetScriptByte when a character is not 0-9, A-F or a-f.
        /// </summary>
        private const short ERROR_HEX_INVALID_DIGIT = 611;
        /// <summary>
        /// Returned by the page path when a run of bytes would start at an odd address.
        /// </summary>
        private const short ERROR_HEX_ODD_START_ADDRESS = 612;
        /// <summary>
        /// Returned when a run ends with an odd byte count. The run starts at an even address, so
        /// the next expected address is then odd.
        /// </summary>
        private const short ERROR_HEX_ODD_END_ADDRESS = 613;
        private const short ERROR_DOWNLOAD_618 = 618;
        /// <summary>
        /// Stored in WINDOWS_LAST_ERROR_LINE when building the switch packet reports a nonzero
        /// result.
        /// </summary>
        private const short ERROR_DOWNLOAD_SWITCH = 619;
        private const short ERROR_DOWNLOAD_620 = 620;
        /// <summary>
        /// Returned by the download methods for a zero-length firmware array, before any record is
        /// read.
        /// </summary>
        private const short ERROR_EMPTY_FIRMWARE = 622;
        private const short ERROR_DOWNLOAD_623 = 623;
        private const short ERROR_DOWNLOAD_626 = 626;
        /// <summary>
        /// Cached services, filled in by the properties below on first access.
        /// </summary>
        private ICLIQAPISettings _ICLIQAPISettings = null;
        private ICLIQAPIInformation _ICLIQAPIInformation = null;
        /// <summary>
        /// Index of the next byte to hand out from m_SOFLineData. When it equals m_SOFLineLength,
        /// the current record is used up and the readers fetch the next one.
        /// </summary>
        private byte m_LineDataIndex;
        /// <summary>
        /// Holds the last parser or download error code. It is reset to 0 at the start of each
        /// download, and both the whole-image and the page paths return it once reading ends.
        /// </summary>
        private long WINDOWS_LAST_ERROR_LINE = 0L;
        /// <summary>
        /// Data byte count of the current record, at most 16. A value of 0 forces the readers to
        /// fetch a new record, which is why each download sets it to 0 before every pass.
        /// </summary>
        private ushort m_SOFLineLength;
        /// <summary>
        /// Read position in the firmware bytes. The parser's line splitter and the record readers
        /// both use it, and each resets it to 0 before its own pass.
        /// </summary>
        private int m_SOFToken;
        /// <summary>
        /// Firmware text read by GetScriptByte and the record readers. Each download method points
        /// it at its firmware argument before reading.
        /// </summary>
        private byte[] m_SOFTextFileContainer;
        /// <summary>
        /// Running sum, modulo 256, of every byte read in the current record. It is cleared before
        /// the byte count, so a well-formed record brings it back to 0 after its checksum byte.
        /// </summary>
        private int m_SOFChecksum;
        /// <summary>
        /// Address of the next byte to hand out. It is loaded from the record header and
        /// incremented after each byte.
        /// </summary>
        private ushort m_SOFAddress;
        /// <summary>
        /// Sequence number placed in the low bits of each packet's source byte. It runs from 0 to
        /// 63 and then wraps to 0.
        /// </summary>
        private byte m_SourceSequence;
        /// <summary>
        /// Port created and opened by OpenComPort. Each open replaces the object, and the send,
        /// receive and close helpers all use whatever it holds.
        /// </summary>
        private SerialPort m_SerialPort = null;
        /// <summary>
        /// Environment.TickCount at the last start of the 2000 ms poll window. The receive code
        /// restarts it whenever bytes arrive.
        /// </summary>
        private int m_TickCountBeginPoll;
        /// <summary>
        /// Next write position in m_full_buffer. Every receive starts writing at index 0.
        /// </summary>
        private int m_ReceivedDataIndex;
        /// <summary>
        /// Number of bytes the next ReceiveDataPacket_ext call must read before it returns.
        /// </summary>
        private long m_TryReiceiveData;
        /// <summary>
        /// Number of bytes read by the last successful ReceiveDataPacket_ext call. The callers add
        /// it to their running totals.
        /// </summary>
        private long m_SOFPrevious;
        /// <summary>
        /// Low and high bytes of the CRC register. CalculateCrc sets both to 255 before every run.
        /// </summary>
        private byte m_CrcLow = 255;
        private byte m_CrcHigh = 255;

        /// <summary>
        /// Sixteen-entry tables indexed by a 4-bit value. UpdateCrc XORs the crctable_h entry into
        /// the high CRC byte and the crctable_l entry into the low one.
        /// </summary>
        private readonly byte[] crctable_h = new byte[]
                    {
                        0x00, 0x10, 0x20, 0x30, 0x40, 0x50, 0x60, 0x70,
                        0x81, 0x91, 0xA1, 0xB1, 0xC1, 0xD1, 0xE1, 0xF1
                    };

        private readonly byte[] crctable_l = new byte[]
        {
                        0x00, 0x21, 0x42, 0x63, 0x84, 0xA5, 0xC6, 0xE7,
                        0x08, 0x29, 0x4A, 0x6B, 0x8C, 0xAD, 0xCE, 0xEF
        };

        /// <summary>
        /// Data bytes of the current record. The 16 slots match the length limit the readers check
        /// before filling them, which keeps the index in range.
        /// </summary>
        private ushort[] m_SOFLineData = new ushort[16];
        /// <summary>
        /// Receive buffer. Each read phase writes from index 0, so a response header lands in slots
        /// 0 to 4 and then its data and checksum overwrite the buffer from 0 again. At most 67
        /// bytes are used.
        /// </summary>
        private byte[] m_full_buffer = new byte[2000];

        public CLIQAPIFirmwareUpgrade() : base() { }

        /// <summary>
        /// Resolves ICLIQAPISettings from the service locator on first access and reuses it
        /// afterwards. The port, speed and session keys are read from it each time they are needed.
        /// </summary>
        private ICLIQAPISettings _CLIQAPISettings
        {
            get
            {
                if (this._ICLIQAPISettings == null)
                    this._ICLIQAPISettings = ServiceLocator.Current.GetService<ICLIQAPISettings>();

                return _ICLIQAPISettings;
            }
        }
       
        /// <summary>
        /// Resolved once in the same way and used for every firmware status read.
        /// </summary>
        private ICLIQAPIInformation _CLIQAPIInformation
        {
            get
            {
                if (this._ICLIQAPIInformation == null)
                    this._ICLIQAPIInformation = ServiceLocator.Current.GetService<ICLIQAPIInformation>();

                return this._ICLIQAPIInformation;
            }
        }

        /// <summary>
        /// Returns the field as it is, without creating or opening a port. OpenComPort must have
        /// run before the send and receive helpers use it.
        /// </summary>
        private SerialPort SerialPortInstance
        {
            get { return this.m_SerialPort; }
        }

        private int ReceivedDataIndex
        {
            get { return this.m_ReceivedDataIndex; }
            set { this.m_ReceivedDataIndex = value; }
        }

        private long TryReceiveData
        {
            get { return this.m_TryReiceiveData; }
            set { this.m_TryReiceiveData = value; }
        }

        private byte[] FullBuffer
        {
            get { return this.m_full_buffer; }
        }

        #region ICLIQAPIUpgradeFirmware Members

        /// <summary>
        /// Needs ASIC version 2. If the device reports Firmware, the downloader is parsed,
        /// announced and sent first, and the status is read again; if the device then reports
        /// Downloader, the main firmware is parsed, announced and sent. Each download is followed
        /// by a verify command and a 200 ms pause before the next status read. The method throws
        /// unless the last status read is Firmware.
        /// </summary>
        public void DirectFirmwareUpgrade(CLIQAPIPDPort pdPort, EncryptedFirmware encryptedFirmware, EncryptedFirmware encryptedDownloader)
        {
            // Lets the finally blocks close the port only after it has been opened. It is cleared
            // before each open attempt, so a failed open is never followed by a close.
            bool comPortOpened = false;
            try
            { 
                // The type is read once. It decides which session key goes with the version and
                // image type command.
                EncryptedFirmwareType encryptedFirmwareType = encryptedFirmware.Type;

                // This first status read picks the path. Firmware runs both branches below,
                // Downloader runs only the second, and any other value runs neither, so the final
                // check throws.
                CLIQAPIFirmwareStatus firmwareStatus = this._CLIQAPIInformation.ReadFirmwareStatus(pdPort);

                // Any ASIC version other than 2 throws before anything is parsed or downloaded.
                if (firmwareStatus.ASICVersion != 2)
                    throw new CLIQAPICommandNotValidForThisASICVersionException();

                short inter_CUstatus = 0x0010;

                // Output slots filled by the parser: download offset, file name, header text and
                // data size.
                int inter_pPageAddress = 0;

                string inter_filename = "";

                string inter_buffer = "";

                int inter_psizeExt = 0;

                // Version fields start at 0 so that the parser takes the version from the file or
                // the script string. Nonzero values would make it skip that first pass.
                short inter_segment = 0;
                short inter_extsegment =  0;
                short inter_offset = 0;

                string tmp_script = this.ConvertEncryptedFirmwareToString(encryptedFirmware);

                // Parses the main firmware before either branch. A malformed file therefore throws
                // before any download starts. The values it returns are replaced by the later
                // parses.
                this.StartFirmwareUpgradeSOFParseSOF(encryptedFirmware.Firmware, tmp_script,0,ref inter_segment,ref inter_extsegment,
                        ref inter_offset,ref inter_CUstatus,ref inter_pPageAddress, ref inter_filename, ref inter_buffer, ref inter_psizeExt);

                if (firmwareStatus.DeviceFirmwareStatus == CLIQAPIDeviceFirmwareStatus.Firmware)
                {
                    tmp_script = this.ConvertEncryptedDownloaderToString(encryptedFirmware);
                    // Zeroing the version fields makes the downloader parse read its own version
                    // instead of keeping the main firmware's.
                    inter_segment = 0;
                    inter_extsegment = 0;
                    inter_offset = 0;

                    this.StartFirmwareUpgradeSOFParseSOF(encryptedDownloader.Firmware, tmp_script, 0, ref inter_segment, ref inter_extsegment,
                            ref inter_offset, ref inter_CUstatus, ref inter_pPageAddress, ref inter_filename, ref inter_buffer, ref inter_psizeExt);


                    // The session key depends on the firmware type: SessionKeyA3 for Key,
                    // SessionKeyA2 for CKey. Other types send no version command on this path.
                    if (encryptedFirmwareType == EncryptedFirmwareType.Key)
                    {
                        this.StartFirmwareUpgradeSOFSendFirmwareVersionAndImageType(pdPort, inter_segment, inter_extsegment, 
                            inter_offset, inter_CUstatus, _CLIQAPISettings.SessionKeyA3);
                    }

                    if (encryptedFirmwareType == EncryptedFirmwareType.CKey)
                    {
                        this.StartFirmwareUpgradeSOFSendFirmwareVersionAndImageType(pdPort, inter_segment, inter_extsegment, 
                            inter_offset, inter_CUstatus, this._CLIQAPISettings.SessionKeyA2);
                    }

                    // Start Download Script
                    try
                    {
                        comPortOpened = false;

                        // A nonzero result means the port could not be opened, and it is reported
                        // with the configured port and speed.
                        if (OpenComPort(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed) != 0)
                            throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed);

                        comPortOpened = true;

                        if (DownloadScriptFirmwareUpgrade(ConvertCLIQAPIPDPortToShort(pdPort), A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330408),
                               encryptedDownloader.Firmware, 0, inter_pPageAddress) != 0)
                            throw new CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException();


                    }
                    finally
                    {
                        // The port is closed as soon as the download ends, before the verify
                        // command. A failed close throws from here.
                        if (comPortOpened)
                            if (CloseComPort() != 0)
                                throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed);
                    }

                    // One byte per character of the parsed file name. Convert.ToByte throws for a
                    // character above 255.
                    byte[] filename = this.ConvertStringToByteArray(inter_filename);

                    // Verify carries the size computed by the parser and the file name. The 200 ms
                    // pause separates it from the status read that follows.
                    CLIQAPIDownloadVerifyCommand cmd = new CLIQAPIDownloadVerifyCommand(inter_psizeExt, filename, null);
                    cmd.Send(pdPort);
                    Thread.Sleep(200);

                    // The new status decides whether the next branch runs, which happens when the
                    // device now reports Downloader.
                    firmwareStatus = this._CLIQAPIInformation.ReadFirmwareStatus(pdPort);
                    // End Download SOF file
                }

                // Runs straight away if the device started in its downloader, or after the branch
                // above if that branch left the device there.
                if (firmwareStatus.DeviceFirmwareStatus == CLIQAPIDeviceFirmwareStatus.Downloader)
                {
                    inter_segment = 0;
                    inter_extsegment = 0;
                    inter_offset = 0;

                    // The main firmware's script string is regenerated for both the parse and the
                    // download below.
                    tmp_script = this.ConvertEncryptedFirmwareToString(encryptedFirmware);

                    this.StartFirmwareUpgradeSOFParseSOF(encryptedFirmware.Firmware, tmp_script, 0, ref inter_segment, ref inter_extsegment,
                            ref inter_offset, ref inter_CUstatus, ref inter_pPageAddress, ref inter_filename, ref inter_buffer, ref inter_psizeExt);

                    if (encryptedFirmwareType == EncryptedFirmwareType.Key)
                    {
                        // In the downloader state, the version and image type command goes out
                        // with a null session key for both Key and CKey.
                        this.StartFirmwareUpgradeSOFSendFirmwareVersionAndImageType(pdPort, inter_segment, inter_extsegment, inter_offset,
                            inter_CUstatus, null);
                    }

                    if (encryptedFirmwareType == EncryptedFirmwareType.CKey)
                    {
                        this.StartFirmwareUpgradeSOFSendFirmwareVersionAndImageType(pdPort, inter_segment, inter_extsegment, inter_offset,
                            inter_CUstatus, null);
                    }

                    // Start Download SOF file
                    try
                    {
                        comPortOpened = false;

                        if (OpenComPort(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed) != 0)
                            throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed);

                        comPortOpened = true;

                        // Mode 0 selects ReadNextIntelHexByte, the non-extended reader, including
                        // its type 4 switch handling.
                        if ((DownloadScriptFirmwareUpgrade(ConvertCLIQAPIPDPortToShort(pdPort), tmp_script, encryptedFirmware.Firmware, 0, inter_pPageAddress) != 0))
                            throw new CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException();

                    }
                    finally
                    {
                        if (comPortOpened)
                            if (CloseComPort() != 0)
                                throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed);
                    }

                    byte[] filename = this.ConvertStringToByteArray(inter_filename);

                    CLIQAPIDownloadVerifyCommand cmd = new CLIQAPIDownloadVerifyCommand(inter_psizeExt, filename, null);
                    cmd.Send(pdPort);
                    Thread.Sleep(200);

                    firmwareStatus = this._CLIQAPIInformation.ReadFirmwareStatus(pdPort);
                    // End Download SOF file
                }

                // Any last status other than Firmware, including a device still in its downloader,
                // is reported as a failed download.
                if (firmwareStatus.DeviceFirmwareStatus != CLIQAPIDeviceFirmwareStatus.Firmware)
                    throw new CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException();
            }
            finally
            {
                if (comPortOpened)
                    if (CloseComPort() != 0)
                        throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed);
            }

        }

        /// <summary>
        /// Needs ASIC version 2. The steps are: parse the firmware; put the CKey into upgrader mode
        /// with the image type and size; download the pages over the serial port; send verify and
        /// lock with the two CRC bytes; mark the CKey as in upgrade mode; write temporary list
        /// sizes; then write ten CKey tasks in a fixed order. A failed step throws, and the port is
        /// closed in finally if it was opened.
        /// </summary>
        public void IndirectFirmwareUpgrade(CLIQAPIPDPort pdPort, EncryptedFirmware encryptedFirmware, EncryptedFirmware encryptedDownloader, CKey cKey)
        {
            bool comPortOpened = false;

            try
            { 
                EncryptedFirmwareType encryptedFirmwareType = encryptedFirmware.Type;

                CLIQAPIFirmwareStatus firmwareStatus = this._CLIQAPIInformation.ReadFirmwareStatus(pdPort);

                if (firmwareStatus.ASICVersion != 2)
                    throw new CLIQAPICommandNotValidForThisASICVersionException();


                // Fetched once and used twice: to refresh the memory size now and to switch
                // upgrade mode on after verify and lock.
                ICKeyActions ICKeyActions = ServiceLocator.Current.GetService<ICKeyActions>();

                // Called before cKey.TotalMemorySize is read by GetLOALMaxSize further down.
                ICKeyActions.UpdateCKeyTotalMemorySizeIfNeeded(pdPort, cKey);

                short inter_CUstatus = 0x0010;

                int inter_pPageAddress = 0;

                string inter_filename = "";

                string inter_buffer = "";

                int inter_psizeExt = 0;

                short inter_segment = 0;
                short inter_extsegment = 0;
                short inter_offset = 0;

                // The generated script string is used twice: for version and image type if the
                // file has none, and to choose whole-image or page download.
                string tmp_script = this.ConvertEncryptedFirmwareToString(encryptedFirmware);



                // Version fields at 0 make the parser read the version from the file or the script
                // string. The image type and size it returns feed the upgrader-mode command next.
                this.StartFirmwareUpgradeSOFParseSOF(encryptedFirmware.Firmware, tmp_script, 1, ref inter_segment, ref inter_extsegment,
                        ref inter_offset, ref inter_CUstatus, ref inter_pPageAddress, ref inter_filename, ref inter_buffer, ref inter_psizeExt);

                // Upgrader mode is set with the parsed image type and size and no session key,
                // before any page is sent.
                this.SetCKeyInCylinderUpgraderMode(pdPort, inter_CUstatus, inter_psizeExt, null);



                // Start Download Script
                try
                {
                    comPortOpened = false;

                    if (OpenComPort(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed) != 0)
                        throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed);

                    comPortOpened = true;

                    // Mode 1 selects the extended record reader. That reader hands out type 6
                    // record bytes at addresses that follow on from the last byte returned.
                    if ((DownloadScriptFirmwareUpgradeIndirect(ConvertCLIQAPIPDPortToShort(pdPort), tmp_script, encryptedFirmware.Firmware, 1, inter_pPageAddress) != 0))
                        throw new CLIQAPIFirmwareEncryptedFirmwareNotDownloadedException();

                }
                finally
                {
                    if (comPortOpened)
                        if (CloseComPort() != 0)
                            throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed);
                }

                // Command VERIFY/LOCK_UPGRADING
                byte[] header = this.ConvertStringToByteArray(inter_buffer);

                // The verify and lock command takes two bytes from the header built by the parser.
                byte[] script = new byte[2];

                // The parser ends the header with the CRC low and high characters, but the part
                // before them varies in length. Both branches therefore take the last two bytes:
                // with a length of 4, indices 2 and 3 are those two.
                if (header.Length > 4)
                {
                    script[0] = header[header.Length - 2];
                    script[1] = header[header.Length - 1];
                }
                else
                {
                    script[0] = header[2];
                    script[1] = header[3];
                }


                // Verify and lock carries the parsed size and the two CRC bytes.
                CLIQAPIDownloadVerifyLockUpgrading cmd = new CLIQAPIDownloadVerifyLockUpgrading(inter_psizeExt, script, null);
                cmd.Send(pdPort);
                // End Command VERIFY/LOCK_UPGRADING

                    if (!ICKeyActions.SetCKeyFirmwareUpgradeMode(cKey, true))
                        throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330427));


                /* Common CLIQAPIWriteListSizesCommand */
                int LOALMaxSize = this.GetLOALMaxSize(cKey.TotalMemorySize, encryptedFirmware.Firmware);

                // While the image is staged, the CKey lists get fixed small sizes and the LOAL
                // gets the size from GetLOALMaxSize. ReadResultsIndirectFirmwareUpgrade later
                // restores the sizes stored in cKey.ListSizes.
                ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIWriteCKeyListSizes listSize = new CLIQAPIWriteCKeyListSizes();

                listSize.LOTMaxSize = 12;
                listSize.LOALMaxSize = (ushort)LOALMaxSize;
                listSize.NATMaxSize = 10;
                listSize.FATMaxSize = 2;
                listSize.ATBufferMaxSize = 0;
                listSize.SysLogMaxSize = 0;

                // SessionKeyA2 is the default. The command is rebuilt with SessionKeyA3 when the
                // CKey's system is RemoteDES or RemoteDESV2.
                CLIQAPIWriteCKeyListSizesCommand writeListSizesCommand = new CLIQAPIWriteCKeyListSizesCommand(listSize, this._CLIQAPISettings.SessionKeyA2);

                CLIQAPISystemType systemType = ServiceLocator.Current.GetService<ICLIQAPISystems>().GetSystemInformation(cKey.IDSystem).SystemType;

                if (systemType == CLIQAPISystemType.RemoteDES || systemType == CLIQAPISystemType.RemoteDESV2)
                    writeListSizesCommand = new CLIQAPIWriteCKeyListSizesCommand(listSize, this._CLIQAPISettings.SessionKeyA3); 

                writeListSizesCommand.Send(pdPort);
                /* End of Command CLIQAPIWriteListSizesCommand */

                /* Writing Script Tasks to CK2 */

                ICLIQAPICKeyTasks ICLIQAPICKeyTasks = ServiceLocator.Current.GetService<ICLIQAPICKeyTasks>();


                // Step 1
                if (ICLIQAPICKeyTasks.WriteCKeyTaskReadFirmwareVersion(CLIQAPIPDPort.SystemKey, CLIQAPIFCode.Unknown, 0, 0).Result != CLIQAPISendCKeyTaskResult.OK)
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330516));


                // Step 2
                if (ICLIQAPICKeyTasks.WriteCKeyTaskSendFirmwareVersionAndImageType(CLIQAPIPDPort.SystemKey, CLIQAPIFCode.Unknown, 0, 0, inter_segment, inter_extsegment, inter_offset, 0x0010).Result
                    != CLIQAPISendCKeyTaskResult.OK)
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330593));


                // Step 3
                if (ICLIQAPICKeyTasks.WriteCKeyTaskDownloadPage(CLIQAPIPDPort.SystemKey, CLIQAPIFCode.Unknown, 0, 0).Result != CLIQAPISendCKeyTaskResult.OK)
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330694));

                // Step 4
                if (ICLIQAPICKeyTasks.WriteCKeyTaskVerifyFirmware(CLIQAPIPDPort.SystemKey, CLIQAPIFCode.Unknown, 0, 0).Result != CLIQAPISendCKeyTaskResult.OK)
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330757));

                // Step 5
                if (ICLIQAPICKeyTasks.WriteCKeyTaskSetLineMode(CLIQAPIPDPort.SystemKey, CLIQAPIFCode.Unknown, 0, 0).Result != CLIQAPISendCKeyTaskResult.OK)
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330824));

                // Step 6
                if (ICLIQAPICKeyTasks.WriteCKeyTaskReadFirmwareVersion(CLIQAPIPDPort.SystemKey, CLIQAPIFCode.Unknown, 0, 0).Result != CLIQAPISendCKeyTaskResult.OK)
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330885));

                // Step 7
                if (ICLIQAPICKeyTasks.WriteCKeyTaskSendFirmwareVersionAndImageType(CLIQAPIPDPort.SystemKey, CLIQAPIFCode.Unknown, 0, 0, inter_segment, inter_extsegment, inter_offset, 0x0060).Result
                    != CLIQAPISendCKeyTaskResult.OK)
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330982));

                // Step 8
                if (ICLIQAPICKeyTasks.WriteCKeyTaskDownloadPageActivateApp(CLIQAPIPDPort.SystemKey, CLIQAPIFCode.Unknown, 0, 0).Result != CLIQAPISendCKeyTaskResult.OK)
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331103));

                // Step 9
                if (ICLIQAPICKeyTasks.WriteCKeyTaskVerifyFirmware(CLIQAPIPDPort.SystemKey, CLIQAPIFCode.Unknown, 0, 0).Result != CLIQAPISendCKeyTaskResult.OK)
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330757));

                // Step 10
                if (ICLIQAPICKeyTasks.WriteCKeyTaskReadFirmwareVersion(CLIQAPIPDPort.SystemKey, CLIQAPIFCode.Unknown, 0, 0).Result != CLIQAPISendCKeyTaskResult.OK)
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331186));
            }
            
            catch (CLIQAPIACKCKeyOutOfMemoryException)
            {
                // An out-of-memory acknowledgement is thrown again as a new instance of the same
                // type. Every other exception passes through, with only the finally block running.
                throw new CLIQAPIACKCKeyOutOfMemoryException();
            }

            finally
            {
                if (comPortOpened)
                    if (CloseComPort() != 0)
                        throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(this._CLIQAPISettings.ComPort, this._CLIQAPISettings.ComSpeed);
            }
        }


        /// <summary>
        /// Reads upgraded cylinder records by index, starting at 1, until the command returns null,
        /// and matches each record to a stored cylinder. Then, inside one transaction scope, it
        /// takes the CKey out of upgrader mode, clears its upgrade mode, records a session with one
        /// item per record, updates the firmware versions, restores the CKey list sizes and deletes
        /// its LOT. The database work is committed only if every step reaches Complete.
        /// </summary>
        public void ReadResultsIndirectFirmwareUpgrade(CLIQAPIPDPort pdPort, CKey cKey)
        {
            int dataIndex = 1;
            List<CLIQAPICylinderFrimwareUpgradedInformation> cylindersUpgraded = new List<CLIQAPICylinderFrimwareUpgradedInformation>();

            while (true)
            {
                // The session key is chosen on every read: A2 by default, A3 for RemoteDES and
                // RemoteDESV2. The system lookup is repeated on each pass.
                CLIQAPIReadUpgradedCylinderCommand cmd = new CLIQAPIReadUpgradedCylinderCommand(dataIndex, this._CLIQAPISettings.SessionKeyA2);

                CLIQAPISystemType systemType = ServiceLocator.Current.GetService<ICLIQAPISystems>().GetSystemInformation(cKey.IDSystem).SystemType;

                if (systemType == CLIQAPISystemType.RemoteDES || systemType == CLIQAPISystemType.RemoteDESV2)
                    cmd = new CLIQAPIReadUpgradedCylinderCommand(dataIndex, this._CLIQAPISettings.SessionKeyA3);

                CLIQAPICylinderFrimwareUpgradedInformation information = cmd.Send(pdPort);

                dataIndex++;

                // A null answer ends the list. The index has already moved on, so with three
                // records the reads use indices 1 to 4.
                if (information == null)
                    break;
                else
                    cylindersUpgraded.Add(information);
            }

            List<Cylinder> cylindersBD = new List<Cylinder>();

            int totalCylinders = cylindersUpgraded.Count;
            var cylindersService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>();

            for (int i = 0; i < totalCylinders; i++)
            {
                // A lookup may give null, and the null is still added, so cylindersBD[i] and
                // cylindersUpgraded[i] always describe the same record.
                Cylinder searchedCylinder = cylindersService.GetCylinderByCLIQIdentity(cKey.IDSystem, cylindersUpgraded[i].Group, cylindersUpgraded[i].UID);

                cylindersBD.Add(searchedCylinder);

            }


            var databaseManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Database.Interfaces.IDatabaseManager>();
            var iCKeyActions = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.ICKeyActions>();

            var systemCountersService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ISystemCountersService>();
            var cylinderFirmwareUpgradeSessionsService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylinderFirmwareUpgradeSessionsService>();
            var cylinderFirmwareUpgradeSessionItemsService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylinderFirmwareUpgradeSessionItemsService>();

            // The device commands and all database writes below run inside this scope. An
            // exception before Complete leaves the database changes uncommitted when the scope is
            // disposed.
            using (TransactionScope tScope = databaseManager.GenerateAsyncTransactionScope())
            {
                // Upgrader mode is cleared by sending image type 0 and size 0 with no session key.
                this.SetCKeyInCylinderUpgraderMode(pdPort, null);

                if (!iCKeyActions.SetCKeyFirmwareUpgradeMode(cKey, false))
                    throw new Exception(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1330427));

                /* Update local database */
                int idCylinderFirmwareUpgradeSession = systemCountersService.GetNextIDCylinderFirmwareUpgradeSession(cKey.IDSystem);
                // Called right after the next session ID is taken from the system counters.
                systemCountersService.UpdateSystemCounters();

                ElvoTor.DataModel.CylinderFirmwareUpgrade.CylinderFirmwareUpgradeSession session = new ElvoTor.DataModel.CylinderFirmwareUpgrade.CylinderFirmwareUpgradeSession();
                session.IDSystem = cKey.IDSystem;
                session.ID = idCylinderFirmwareUpgradeSession;
                session.IDCKey = cKey.ID;
                // Stamped with local time from DateTime.Now.
                session.SessionDateTime = DateTime.Now;
                cylinderFirmwareUpgradeSessionsService.CreateCylinderFirmwareUpgradeSession(session);

                int totalCylindersUpgraded = cylindersBD.Count;

                for (int i = 0; i < totalCylindersUpgraded; i++)
                {
                    ElvoTor.DataModel.CylinderFirmwareUpgrade.CylinderFirmwareUpgradeSessionItem item = new ElvoTor.DataModel.CylinderFirmwareUpgrade.CylinderFirmwareUpgradeSessionItem();
                    item.IDSystem = cKey.IDSystem;
                    item.IDSession = idCylinderFirmwareUpgradeSession;

                    // An unmatched record still gets an item, with no cylinder ID and no side set.
                    if (cylindersBD[i] != null)
                    {
                        item.IDCylinder = cylindersBD[i].ID;
                    }

                    item.Command = cylindersUpgraded[i].Command;
                    item.CommandResult = cylindersUpgraded[i].CommandResult;
                    item.ActiveFirmware = cylindersUpgraded[i].ActiveFirmware;
                    item.FirmwareVersion = cylindersUpgraded[i].FirmwareVersion;

                    if (cylindersBD[i] != null)
                        item.Side = this.DetermineSide(cylindersBD[i], cylindersUpgraded[i].UID);

                    ElvoTor.DataModel.CylinderFirmwareUpgrade.CylinderFirmwareUpgradeSessionItem cylinderFirmwareUpgradeSessionItem = cylinderFirmwareUpgradeSessionItemsService.CreateCylinderFirmwareUpgradeSessionItem(item);
                }

                for (int i = 0; i < totalCylindersUpgraded; i++)
                {
                    if (cylindersBD[i] != null)
                    {
                        // UID 1 updates version A and UID 2 updates version B. For any other UID
                        // both stay as they were, but the cylinder is still saved.
                        if (cylindersUpgraded[i].UID == 1)
                            cylindersBD[i].FirmwareVersionA = new ElvoTor.DataModel.SubModel.FirmwareVersion(cylindersUpgraded[i].FirmwareVersion.Major, cylindersUpgraded[i].FirmwareVersion.Minor, cylindersUpgraded[i].FirmwareVersion.Stamp);

                        if (cylindersUpgraded[i].UID == 2)
                            cylindersBD[i].FirmwareVersionB = new ElvoTor.DataModel.SubModel.FirmwareVersion(cylindersUpgraded[i].FirmwareVersion.Major, cylindersUpgraded[i].FirmwareVersion.Minor, cylindersUpgraded[i].FirmwareVersion.Stamp);

                        cylindersService.UpdateCylinder(cylindersBD[i]);
                    }
                }


                ElvoTor.Utils.ListSizes.ListSizesUtils listSizesUtils = new ElvoTor.Utils.ListSizes.ListSizesUtils();


                CLIQAPIWriteCKeyListSizes listSize = new CLIQAPIWriteCKeyListSizes();

                // Restores the list sizes stored on the CKey, replacing the temporary sizes
                // written by IndirectFirmwareUpgrade. Each value is cast to ushort.
                listSize.LOTMaxSize = (ushort)cKey.ListSizes.LOTMaxSize;
                listSize.LOALMaxSize = (ushort)cKey.ListSizes.LOALMaxSize;
                listSize.NATMaxSize = (ushort)cKey.ListSizes.NATMaxSize;
                listSize.FATMaxSize = (ushort)cKey.ListSizes.FATMaxSize;
                listSize.ATBufferMaxSize = (ushort)cKey.ListSizes.ATBufferMaxSize;
                listSize.SysLogMaxSize = (ushort)cKey.ListSizes.SysLogMaxSize;

                // Same key choice as in IndirectFirmwareUpgrade: A2 by default, A3 for RemoteDES
                // and RemoteDESV2.
                CLIQAPIWriteCKeyListSizesCommand writeListSizesCommand = new CLIQAPIWriteCKeyListSizesCommand(listSize, this._CLIQAPISettings.SessionKeyA2);

                CLIQAPISystemType systemType = ServiceLocator.Current.GetService<ICLIQAPISystems>().GetSystemInformation(cKey.IDSystem).SystemType;

                if (systemType == CLIQAPISystemType.RemoteDES || systemType == CLIQAPISystemType.RemoteDESV2)
                    writeListSizesCommand = new CLIQAPIWriteCKeyListSizesCommand(listSize, this._CLIQAPISettings.SessionKeyA3);

                writeListSizesCommand.Send(pdPort);

                // Delete LOT from CKEY
                CLIQAPIDeleteLOTCommand deleteLOTCommand = new CLIQAPIDeleteLOTCommand(this._CLIQAPISettings.SessionKeyA2);

                deleteLOTCommand.Send(pdPort);


                // Marks the scope for commit. Without this call, disposing the scope rolls back
                // the database work above.
                tScope.Complete();
            }

        }

        #endregion

        /// <summary>
        /// The port name ends with the decimal port number. A new SerialPort at the given baud rate
        /// replaces m_SerialPort on every call. Any exception from Open becomes ERROR_COMPORT_OPEN,
        /// and 0 means the port is open.
        /// </summary>
        private int OpenComPort(int comPort, int comSpeed)
        {
            string pszPort = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1329578) + comPort.ToString();

            m_SerialPort = new SerialPort(pszPort, comSpeed);

            try
            {
                m_SerialPort.Open();
                return 0;
            }
            catch
            {
                return ERROR_COMPORT_OPEN;
            }
        }

        /// <summary>
        /// Returns ERROR_COMPORT_OPEN when no port was ever created, ERROR_COMPORT_CLOSE when Close
        /// throws, and 0 otherwise.
        /// </summary>
        private int CloseComPort()
        {
            if (m_SerialPort == null)
                return ERROR_COMPORT_OPEN;

            try
            {
                m_SerialPort.Close();
                return 0;
            }
            catch
            {
                return ERROR_COMPORT_CLOSE;
            }
        }

        /// <summary>
        /// Sends the version and image type as one command object. Callers pass the parsed major,
        /// minor and stamp and the key for their path.
        /// </summary>
        private void StartFirmwareUpgradeSOFSendFirmwareVersionAndImageType(CLIQAPIPDPort pdPort, short major, short minor, short stamp, int imageType, ProtectedBytes sessionKey)
        {
            CLIQAPISendFirmwareVersionAndImageTypeCommand cmd = new CLIQAPISendFirmwareVersionAndImageTypeCommand(major, minor, stamp, imageType, sessionKey);
            cmd.Send(pdPort);
        }

        /// <summary>
        /// Runs up to two passes over the hex lines. The first pass runs only when major, minor and
        /// stamp are all 0. It reads the image type, stamp and version from data records at
        /// addresses 244, 252 and 254 that come before the first type 4 record, and stops at a type
        /// 1 record. If the file holds no version, the script string supplies image type and
        /// version. The second pass collects type 6 bytes as the file name and the qualifying data
        /// bytes, then builds the size and the CRC header.
        /// </summary>
        private void StartFirmwareUpgradeSOFParseSOF(byte[] firmware, string script, byte mode, ref short major, ref short minor, ref short stamp,
            ref short imageType, ref int downloadOffset, ref string fileName, ref string header, ref int size)
        {
            this.m_SOFToken = 0;
            size = 0;
            byte recordType = 0;
            bool endMarkerFound = false;
            // Data below address 256 is left out unless a type 5 record sets another offset. Its
            // third and fourth data bytes give the offset, high byte first: data 00 00 01 00 gives
            // 0x0100 = 256.
            downloadOffset = 256;
            string field = "";
            int separatorIndex = 0;
            byte fileMajor = 0;
            byte fileMinor = 0;
            short fileStamp = 0;
            byte startMark = Convert.ToByte(':');
            MemoryStream imageData = new MemoryStream();
            // The image type defaults to 16. It stays 16 when the caller's version fields are
            // nonzero and the first pass is skipped.
            imageType = 16;
            byte fileImageType = (byte)imageType;
            int recordAddress = 0;

            if (major == 0 && minor == 0 && stamp == 0)
            {
                if (firmware.Length == 0)
                    throw new CLIQAPIFirmwareEncryptionFwDldInvalidException();

                // Read the version and the image type stored in the file
                do
                {
                    // Each line is an Intel HEX record in text form: line[0] is ':', line[1..2]
                    // the byte count, line[3..6] the address, line[7..8] the record type, and data
                    // pairs start at line[9].
                    byte[] line = this.ReadFirmwareLine(firmware, ref this.m_SOFToken);
                    recordType = this.HexPairToByte(line[7], line[8]);

                    if (line[0] == startMark)
                    {
                        recordAddress = (this.HexPairToByte(line[3], line[4]) << 8) + this.HexPairToByte(line[5], line[6]);

                        // Only records before the first type 4 record feed the fixed-address
                        // fields, so data after it cannot overwrite them.
                        if (recordAddress == 244 && !endMarkerFound)
                            fileImageType = this.HexPairToByte(line[9], line[10]);

                        // The stamp is stored low byte first: a record at 252 with data bytes 34
                        // 12 gives 0x1234.
                        if (recordAddress == 252 && !endMarkerFound)
                            fileStamp = (short)((this.HexPairToByte(line[11], line[12]) << 8) + this.HexPairToByte(line[9], line[10]));

                        // The first data byte is the minor version and the second the major: data
                        // 03 02 gives version 2.3.
                        if (recordAddress == 254 && !endMarkerFound)
                        {
                            fileMinor = this.HexPairToByte(line[9], line[10]);
                            fileMajor = this.HexPairToByte(line[11], line[12]);
                        }

                        if (recordType == 4)
                            endMarkerFound = true;

                        if (recordType == 5)
                            downloadOffset = (this.HexPairToByte(line[13], line[14]) << 8) + this.HexPairToByte(line[15], line[16]);
                    }
                } while (recordType != 1);

                // Cleared so that the second pass starts as if no type 4 record had been seen.
                endMarkerFound = false;

                major = fileMajor;
                minor = fileMinor;
                stamp = fileStamp;
                imageType = fileImageType;

                // Without a version in the file, the version is taken from the script name
                if (major == 0 && minor == 0 && fileStamp == 0)
                {
                    // The script string is read as fields divided by this separator: image type
                    // name, major, minor, then stamp. The first field must match one of the known
                    // names, which map to image type 64, 96 or 16; anything else throws.
                    string separator = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(2370);

                    separatorIndex = script.IndexOf(separator);

                    if (separatorIndex == -1)
                        throw new CLIQAPIFirmwareEncryptionFwDldInvalidException();

                    // Upper-casing the field makes the name match case-insensitive. The text after
                    // the separator becomes the rest of the script.
                    field = script.Substring(0, separatorIndex).ToUpper();
                    script = script.Substring(separatorIndex + 1);

                    if (field == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331277) || field == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331288))
                        fileImageType = 64;
                    else if (field == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331305))
                        fileImageType = 96;
                    else if (field == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331318))
                        fileImageType = 16;
                    else
                        throw new CLIQAPIFirmwareEncryptionFwDldInvalidException();

                    imageType = fileImageType;

                    // Major
                    separatorIndex = script.IndexOf(separator);

                    // A major field with no separator after it throws the version error.
                    if (separatorIndex == -1)
                        throw new CLIQAPIFirmwareEncryptionFwDldVersionWrongException();

                    field = script.Substring(0, separatorIndex).ToUpper();

                    foreach (char character in field)
                    {
                        if (!this.IsDecimalDigit(character))
                            throw new CLIQAPIFirmwareEncryptionFwDldVersionWrongException();
                    }

                    script = script.Substring(separatorIndex + 1);
                    // The field holds digits only. Even so, a value above 255 makes Convert.ToByte
                    // throw OverflowException, and an empty field throws FormatException.
                    fileMajor = Convert.ToByte(field);

                    // Minor
                    separatorIndex = script.IndexOf(separator);

                    if (separatorIndex == 0)
                        throw new CLIQAPIFirmwareEncryptionFwDldVersionWrongException();

                    field = script.Substring(0, separatorIndex).ToUpper();

                    foreach (char character in field)
                    {
                        if (!this.IsDecimalDigit(character))
                            throw new CLIQAPIFirmwareEncryptionFwDldVersionWrongException();
                    }

                    script = script.Substring(separatorIndex + 1);
                    fileMinor = Convert.ToByte(field);

                    // Stamp
                    separatorIndex = script.IndexOf(separator);

                    // The stamp ends at the next separator. Without one, it ends at the first
                    // occurrence of a second marker string, or else at the end of the text.
                    if (separatorIndex != -1)
                    {
                        field = script.Substring(0, separatorIndex).ToUpper();
                    }
                    else
                    {
                        separatorIndex = script.IndexOf(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(31221));

                        if (separatorIndex >= 0)
                            field = script.Substring(0, separatorIndex).ToUpper();
                        else
                            field = script;
                    }

                    foreach (char character in field)
                    {
                        if (!this.IsDecimalDigit(character))
                            throw new CLIQAPIFirmwareEncryptionFwDldInvalidException();
                    }

                    // The stamp is parsed as an int and cast to short, so values above 32767 wrap
                    // to negative.
                    fileStamp = (short)Convert.ToInt32(field);

                    major = fileMajor;
                    minor = fileMinor;
                    stamp = fileStamp;
                }
            }

            // The second pass always runs, whether or not the first one did.
            if (firmware.Length == 0)
                throw new CLIQAPIFirmwareEncryptionFwDldInvalidException();

            bool endOfFile = false;
            int byteCount = 0;
            string hexData = "";
            recordType = 1;
            // Restarts the line reader at the first byte for the collecting pass.
            this.m_SOFToken = 0;

            // Collect the file name and the image data
            do
            {
                byte[] line = this.ReadFirmwareLine(firmware, ref this.m_SOFToken);

                if (line[0] == startMark)
                {
                    // Byte count, address and type come from the fixed positions of the record
                    // text.
                    byteCount = this.HexPairToByte(line[1], line[2]);
                    recordAddress = (this.HexPairToByte(line[3], line[4]) << 8) + this.HexPairToByte(line[5], line[6]);
                    recordType = this.HexPairToByte(line[7], line[8]);

                    if (recordType == 1)
                        endOfFile = true;

                    if (recordType == 5)
                        downloadOffset = (this.HexPairToByte(line[13], line[14]) << 8) + this.HexPairToByte(line[15], line[16]);

                    if (recordType == 6)
                    {
                        // Type 6 bytes are decoded pair by pair into characters and replace
                        // fileName each time, so with several type 6 records the last one wins.
                        // Every one of them still adds its byte count to size.
                        hexData = this.GetAsciiString(line, 9, byteCount * 2);
                        fileName = "";

                        for (int i = 1; i <= byteCount; i++)
                        {
                            byte value = (byte)(this.HexCharToValue(hexData[(i - 1) * 2]) * 16 + this.HexCharToValue(hexData[(i - 1) * 2 + 1]));
                            fileName = string.Concat(fileName, Convert.ToChar(value).ToString());
                        }

                        size = size + byteCount;
                    }

                    // Data records count only at or above downloadOffset, or once this pass has
                    // met a type 4 record. With an offset of 256, a record at 0x00F0 is left out
                    // and one at 0x0100 is kept.
                    if (recordType == 0 && (recordAddress >= downloadOffset || endMarkerFound))
                    {
                        hexData = this.GetAsciiString(line, 9, byteCount * 2);

                        for (int i = 1; i <= byteCount; i++)
                        {
                            byte value = (byte)(this.HexCharToValue(hexData[(i - 1) * 2]) * 16 + this.HexCharToValue(hexData[(i - 1) * 2 + 1]));
                            imageData.WriteByte(value);
                        }

                        size = size + byteCount;
                    }

                    if (recordType == 4)
                        endMarkerFound = true;
                }
            } while (recordType != 1 && !endOfFile);

            // CalculateCrc processes last-first+1 bytes from index 0, so arguments 1 and size-8
            // cover size-8 bytes of the image.
            byte[] image = imageData.ToArray();
            ushort crc = this.CalculateCrc(image, 1, size - 8);
            // The count, less 8, is halved: 1032 counted bytes give (1032-8)>>1 = 512.
            size = (size - 8) >> 1;

            // The header ends with the CRC low byte and then the high byte, one character each.
            // IndirectFirmwareUpgrade reads those last two characters.
            header = string.Concat(Convert.ToString(this.LowByte(size)), Convert.ToChar(this.HighByte(size)).ToString(),
                Convert.ToChar(this.LowByte(crc)).ToString(), Convert.ToChar(this.HighByte(crc)).ToString());
        }

        /// <summary>
        /// Returns the bytes from position up to, but not including, the next LF or the end of data, and leaves
        /// position just past it. At end of data it returns an empty array.
        /// </summary>
        private byte[] ReadFirmwareLine(byte[] data, ref int position)
        {
            int start = position;

            do
            {
                if (position >= data.Length)
                    return new byte[0];

                position++;
            } while (position < data.Length && data[position] != 10);

            // The first byte is always taken and the scan for LF starts one byte later. For
            // "AB\nC", the first call returns "AB" with position 3, the next returns "C" with
            // position 5, and the one after that returns an empty array. A CR before the LF stays
            // in the line.
            byte[] line = new byte[position - start];
            Array.Copy(data, start, line, 0, line.Length);
            position++;

            return line;
        }

        private ushort HexCharToValue(byte character)
        {
            return this.HexCharToValue(Convert.ToChar(character));
        }

        /// <summary>
        /// Any character that is not a hex digit gives 16, which callers can detect with a test for
        /// values above 15.
        /// </summary>
        private ushort HexCharToValue(char character)
        {
            if (character >= '0' && character <= '9')
                return (ushort)(character - '0');

            if (character >= 'A' && character <= 'F')
                return (ushort)(character - 'A' + 10);

            if (character >= 'a' && character <= 'f')
                return (ushort)(character - 'a' + 10);

            return 16;
        }

        /// <summary>
        /// Combines two hex characters: '4' and 'A' give 4*16+10 = 74.
        /// </summary>
        private byte HexPairToByte(byte high, byte low)
        {
            byte highValue = (byte)this.HexCharToValue(high);
            byte lowValue = (byte)this.HexCharToValue(low);

            return (byte)(highValue * 16 + lowValue);
        }

        /// <summary>
        /// Codes 48 to 57 are the characters '0' to '9'. Convert.ToByte throws for a character
        /// above 255.
        /// </summary>
        private bool IsDecimalDigit(char character)
        {
            byte code = Convert.ToByte(character);

            return code >= 48 && code <= 57;
        }

        /// <summary>
        /// Copies length bytes starting at data[start] as characters. With start 9 and length
        /// byteCount*2, it takes exactly a record's data pairs; a shorter line throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string GetAsciiString(byte[] data, int start, int length)
        {
            string result = "";

            for (int i = 1; i <= length; i++)
            {
                char character = Convert.ToChar(data[start + i - 1]);
                result += character.ToString();
            }

            return result;
        }

        /// <summary>
        /// Starts both registers at 255 and feeds each byte into UpdateCrc, high nibble first. The
        /// result is high&lt;&lt;8 plus low. The loop runs last-first+1 times and always reads from
        /// data[0].
        /// </summary>
        private ushort CalculateCrc(byte[] data, int first, int last)
        {
            this.m_CrcLow = 255;
            this.m_CrcHigh = 255;

            for (int i = 1; i <= last - first + 1; i++)
            {
                this.UpdateCrc((byte)(data[i - 1] >> 4));
                this.UpdateCrc((byte)(data[i - 1] & 15));
            }

            return (ushort)((this.m_CrcHigh << 8) + this.m_CrcLow);
        }

        /// <summary>
        /// Shifts the 16-bit register left by four bits across its two bytes, then XORs in the
        /// table entries picked by the top nibble of the old high byte XOR the input. From 255/255
        /// with nibble 0, the index is 15, the shifted high byte is 0xFF and the low byte 0xF0, and
        /// both then take entry 15 of their table.
        /// </summary>
        private void UpdateCrc(byte nibble)
        {
            // The index stays below 16 because the high byte shifted right by 4 and the callers'
            // nibbles are each at most 15.
            byte index = (byte)(this.m_CrcHigh >> 4);
            index ^= nibble;
            this.m_CrcHigh <<= 4;
            this.m_CrcHigh &= 240;
            byte carry = (byte)(this.m_CrcLow >> 4);
            this.m_CrcHigh |= carry;
            this.m_CrcLow <<= 4;
            this.m_CrcLow &= 240;
            this.m_CrcHigh = (byte)(this.crctable_h[index] ^ this.m_CrcHigh);
            this.m_CrcLow = (byte)(this.crctable_l[index] ^ this.m_CrcLow);
        }

        /// <summary>
        /// Keeps bits 0 to 7: 0x1234 gives 0x34.
        /// </summary>
        private byte LowByte(int value)
        {
            return (byte)(value & 255);
        }

        /// <summary>
        /// Keeps bits 8 to 15: 0x1234 gives 0x12. Bits above 15 are ignored.
        /// </summary>
        private byte HighByte(int value)
        {
            return (byte)((value & 65280) >> 8);
        }

        /// <summary>
        /// Reads two hex characters from m_SOFToken and advances past them. For example, "1F" gives
        /// 16*1+15 = 31. A non-hex character returns false and stores ERROR_HEX_INVALID_DIGIT.
        /// </summary>
        private bool GetScriptByte(ref ushort value)
        {
            int byteValue = 0;

            for (int counter = 1; counter <= 2; counter++)
            {
                byte character = this.m_SOFTextFileContainer[this.m_SOFToken];
                this.m_SOFToken++;

                if (this.m_SOFToken > this.m_SOFTextFileContainer.Length)
                {
                    this.WINDOWS_LAST_ERROR_LINE = ERROR_HEX_END_OF_FILE;
                    return false;
                }

                ushort digit = this.HexCharToValue(character);

                if (digit > 15)
                {
                    this.WINDOWS_LAST_ERROR_LINE = ERROR_HEX_INVALID_DIGIT;
                    return false;
                }

                byteValue = 16 * byteValue + digit;
            }

            // Every byte read, the record's checksum byte included, enters the running sum that
            // the readers test for 0.
            this.m_SOFChecksum = (this.m_SOFChecksum + byteValue) & 255;
            value = (ushort)byteValue;

            return true;
        }

        /// <summary>
        /// Hands out the next data byte and its address, reading a new record from m_SOFToken
        /// whenever the current one is used up. Characters other than ':' and '#' are skipped while
        /// looking for a record, so CR and LF between lines are ignored. Type 0 bytes are handed
        /// out one at a time, and a type 1 record stops reading with false and no error. Other
        /// types are read, checked and skipped by clearing m_SOFLineLength, and a type 4 record
        /// also sets endMarker.
        /// </summary>
        private bool ReadNextIntelHexByte(ref ushort address, ref int value, IntelHexReadMode mode, ref bool endMarker)
        {
            bool result = false;
            ushort recordType = 0;
            byte commentMark = Convert.ToByte('#');
            byte startMark = Convert.ToByte(':');

            // Loops until a record with data is ready. Skipped records set the length to 0, which
            // keeps the loop going.
            while (this.m_SOFLineLength == 0 || this.m_LineDataIndex == this.m_SOFLineLength)
            {
                // Look for the start of the next record
                while (true)
                {
                    if (this.m_SOFToken >= this.m_SOFTextFileContainer.Length)
                    {
                        this.WINDOWS_LAST_ERROR_LINE = ERROR_HEX_END_OF_FILE;
                        return result;
                    }

                    // Comment line?
                    if (this.m_SOFTextFileContainer[this.m_SOFToken] == commentMark)
                    {
                        this.m_SOFToken++;
                        this.WINDOWS_LAST_ERROR_LINE = ERROR_HEX_END_OF_FILE;
                        return result;
                    }

                    bool isStartMark = this.m_SOFTextFileContainer[this.m_SOFToken] == startMark;
                    this.m_SOFToken++;

                    if (isStartMark)
                        break;
                }

                // Cleared before the byte count, so count, both address bytes, type, data and
                // checksum must sum to 0 modulo 256. For example, 01, 00, F0, 00, 12 and FD sum to
                // 0x200.
                this.m_SOFChecksum = 0;

                // Read the n. of bytes to follow
                if (!this.GetScriptByte(ref this.m_SOFLineLength))
                    return result;

                // The check comes before any data is read, so a record can never write past the 16
                // slots of m_SOFLineData.
                if (this.m_SOFLineLength > 16)
                {
                    this.WINDOWS_LAST_ERROR_LINE = ERROR_HEX_LINE_TOO_LONG;
                    return result;
                }

                // Read the 2-bytes "address" that is the initial address of the bytes to follow
                if (!this.GetScriptByte(ref this.m_SOFAddress))
                    return false;

                ushort lowAddress = 0;

                if (!this.GetScriptByte(ref lowAddress))
                    return result;

                // The address is stored high byte first: 01 followed by 20 gives 0x0120.
                this.m_SOFAddress = (ushort)(256 * this.m_SOFAddress + lowAddress);

                if (!this.GetScriptByte(ref recordType))
                    return result;

                if (recordType == 4)
                {
                    endMarker = true;
                    result = true;
                }

                this.m_LineDataIndex = 0;

                while (this.m_LineDataIndex < this.m_SOFLineLength)
                {
                    if (!this.GetScriptByte(ref this.m_SOFLineData[this.m_LineDataIndex]))
                        return result;

                    this.m_LineDataIndex++;
                }

                ushort checksum = 0;

                if (!this.GetScriptByte(ref checksum))
                    return result;

                if (this.m_SOFChecksum != 0)
                {
                    this.WINDOWS_LAST_ERROR_LINE = ERROR_HEX_CHECKSUM;
                    return result;
                }

                switch (recordType)
                {
                    case 0:
                        // Restarting the index at 0 makes the loop condition false, so the bytes
                        // of this record are handed out next.
                        this.m_LineDataIndex = 0;
                        break;

                    case 1:
                        return result;

                    default:
                        this.m_SOFLineLength = 0;
                        break;
                }
            }

            // Each returned byte moves the address on by one, so bytes of the same record get
            // consecutive addresses.
            address = this.m_SOFAddress;
            this.m_SOFAddress++;
            value = this.m_SOFLineData[this.m_LineDataIndex];
            this.m_LineDataIndex++;

            return true;
        }

        /// <summary>
        /// Reads records like ReadNextIntelHexByte, with two differences. endMarker is cleared on
        /// entry and set by a type 4 record. Type 6 records are handed out like data.
        /// </summary>
        private bool ReadNextIntelHexByteExtended(ref ushort address, ref int value, IntelHexReadMode mode, ref bool endMarker)
        {
            bool result = false;
            endMarker = false;
            ushort recordType = 0;
            byte commentMark = Convert.ToByte('#');
            byte startMark = Convert.ToByte(':');

            while (this.m_SOFLineLength == 0 || this.m_LineDataIndex == this.m_SOFLineLength)
            {
                // Look for the start of the next record
                while (true)
                {
                    if (this.m_SOFToken >= this.m_SOFTextFileContainer.Length)
                    {
                        this.WINDOWS_LAST_ERROR_LINE = ERROR_HEX_END_OF_FILE;
                        return result;
                    }

                    // Comment line?
                    if (this.m_SOFTextFileContainer[this.m_SOFToken] == commentMark)
                    {
                        this.m_SOFToken++;
                        this.WINDOWS_LAST_ERROR_LINE = ERROR_HEX_END_OF_FILE;
                        return result;
                    }

                    bool isStartMark = this.m_SOFTextFileContainer[this.m_SOFToken] == startMark;
                    this.m_SOFToken++;

                    if (isStartMark)
                        break;
                }

                this.m_SOFChecksum = 0;

                // Read the n. of bytes to follow
                if (!this.GetScriptByte(ref this.m_SOFLineLength))
                    return result;

                if (this.m_SOFLineLength > 16)
                {
                    this.WINDOWS_LAST_ERROR_LINE = ERROR_HEX_LINE_TOO_LONG;
                    return result;
                }

                // Read the 2-bytes "address" that is the initial address of the bytes to follow
                if (!this.GetScriptByte(ref this.m_SOFAddress))
                    return result;

                ushort lowAddress = 0;

                if (!this.GetScriptByte(ref lowAddress))
                    return result;

                this.m_SOFAddress = (ushort)(256 * this.m_SOFAddress + lowAddress);

                if (!this.GetScriptByte(ref recordType))
                    return result;

                if (recordType == 4)
                {
                    endMarker = true;
                    return true;
                }

                this.m_LineDataIndex = 0;

                while (this.m_LineDataIndex < this.m_SOFLineLength)
                {
                    if (!this.GetScriptByte(ref this.m_SOFLineData[this.m_LineDataIndex]))
                        return result;

                    this.m_LineDataIndex++;
                }

                ushort checksum = 0;

                if (!this.GetScriptByte(ref checksum))
                    return result;

                if (this.m_SOFChecksum != 0)
                {
                    this.WINDOWS_LAST_ERROR_LINE = ERROR_HEX_CHECKSUM;
                    return result;
                }

                // The address argument holds the address of the last byte handed out, so type 6
                // bytes continue right after it: a last byte at 0x01FF means type 6 data starts at
                // 0x0200.
                if (recordType == 6)
                    this.m_SOFAddress = (ushort)(address + 1);

                switch (recordType)
                {
                    case 0:
                        this.m_LineDataIndex = 0;
                        break;

                    case 1:
                        return result;

                    case 6:
                        this.m_LineDataIndex = 0;
                        break;

                    default:
                        this.m_SOFLineLength = 0;
                        break;
                }
            }

            address = this.m_SOFAddress;
            this.m_SOFAddress++;
            value = this.m_SOFLineData[this.m_LineDataIndex];
            this.m_LineDataIndex++;

            return true;
        }

        /// <summary>
        /// count is (port &amp; 0xFF) &gt;&gt; 3, which is 0 for ports below 8, so the result is
        /// just the base. Port 1 gives 0x20, 2 gives 0x40, 3 gives 0x60 and 5 gives 0xA0. Port 4
        /// and all others give 0.
        /// </summary>
        private byte GetDestinationAddress(short port)
        {
            short count = (short)((port & 0x00FF) >> 3);

            switch (port)
            {
                case 1:
                    return (byte)(0x20 | count);

                case 2:
                    return (byte)(0x40 | count);

                case 3:
                    return (byte)(0x60 | count);

                case 5:
                    return (byte)(0xa0 | count);

                default:
                    return 0;
            }
        }

        /// <summary>
        /// The high bit is set and the sequence is added, giving 0x80 to 0xBF before wrapping back
        /// to 0x80.
        /// </summary>
        private byte GetNextSourceCounter()
        {
            byte source = (byte)(0x80 | this.m_SourceSequence);

            this.m_SourceSequence++;

            if (this.m_SourceSequence > 63)
                this.m_SourceSequence = 0;

            return source;
        }

        /// <summary>
        /// Returns 256 minus the byte sum modulo 256, so header, data and checksum together add to
        /// 0 modulo 256. A sum of 0x1F4 gives 256-0xF4 = 0x0C. A sum that is a multiple of 256
        /// gives 256, which the cast turns into 0.
        /// </summary>
        private byte SendDataPacket_CMD(ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialCommand pResponse)
        {
            int checksum = 0;
            checksum = pResponse.KEY + pResponse.ADR + pResponse.SRC + pResponse.CMD + pResponse.SLN;

            if (pResponse.SLN > 0)
            {
                int i = 0;
                while (i < pResponse.SLN)
                {
                    checksum = checksum + pResponse.DTA[i];
                    i++;
                }
            }
           
            return (byte)(256 - (checksum % 256));
        }

        /// <summary>
        /// Fills every field of the packet, the checksum last because it covers all the others.
        /// Page payloads are at most 66 bytes, so the one-byte length holds them. Always returns 0.
        /// </summary>
        private int BuildCommandPacket_inter_UploadingFWUpgrade(short port, byte command, 
            byte[] data, ref ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialCommand packet)
        {
            packet.KEY = 130;
            packet.ADR = this.GetDestinationAddress(port);
            packet.SRC = this.GetNextSourceCounter();
            packet.CMD = command;
            packet.SLN = (byte)data.Length;
            packet.DTA = data;
            packet.CKS = this.SendDataPacket_CMD(packet);

            return 0;
        }

        private bool VerifyTypeOfCOmmandAndCURun_inter_FirmwareUpgradeDownload(ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialCommand pData, byte CMD)
        {
            return (pData.CMD == CMD) ? true : false;

        }

        private void SetTimeoutError()
        {
            this.m_SerialPort.DiscardInBuffer();
            this.m_SerialPort.DiscardOutBuffer();
        }

        /// <summary>
        /// Clears both serial buffers before writing so that leftover bytes are not read as this
        /// packet's answer. The frame is key, address, source, command, length, data and checksum:
        /// 6 + data length bytes. A write exception becomes ERROR_WRITE.
        /// </summary>
        private short SendDataPacket_inter_FirmwareUpgradeDownload(ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialCommand pData)
        {
            this.m_SerialPort.DiscardInBuffer();
            this.m_SerialPort.DiscardOutBuffer();

            byte[] _pData = new byte[6 + pData.DTA.Length]; 

            _pData[0] = pData.KEY;
            _pData[1] = pData.ADR;
            _pData[2] = pData.SRC; 
            _pData[3] = pData.CMD;        
            _pData[4] = pData.SLN;
            Array.Copy(pData.DTA, 0, _pData, 5, pData.SLN);    
            _pData[_pData.Length-1] = pData.CKS;
 
            try
            {
                this.SerialPortInstance.Write(_pData, 0, _pData.Length);
                return 0;
            }
            catch
            {          
                return ERROR_WRITE;
            }
        }

        private void StartTimeOut_Poll()
        {
            this.m_TickCountBeginPoll = System.Environment.TickCount;
        }

        /// <summary>
        /// The window counts as expired 2000 ms after the last StartTimeOut_Poll. The int
        /// subtraction of TickCount values still gives the elapsed time across a TickCount wrap.
        /// </summary>
        private bool EndTimeOut_Poll()
        {
            if (Environment.TickCount - this.m_TickCountBeginPoll < 2000)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads until TryReceiveData bytes have been stored from index 0. It returns 0, or
        /// ERROR_TIMEOUT when no byte is available once the 2000 ms poll window has run out.
        /// </summary>
        private short ReceiveDataPacket_ext()
        {
            
            this.ReceivedDataIndex = 0;  // Defining at which position in memory we will store the incoming byte
            long tmp_BytesReadedTotal = 0;
            // Read until we read the "amount of bytes defined on the m_TryReiceiveData"
            while (true)
            {               
                // Polls BytesToRead and sleeps 1 ms on each empty check, without restarting the
                // timer. The 2000 ms window is therefore measured from the caller's last
                // StartTimeOut_Poll.
                if (this.SerialPortInstance.BytesToRead == 0)
                {
                    if (this.EndTimeOut_Poll())
                        return ERROR_TIMEOUT;

                    Thread.Sleep(1);
                    continue;
                }

                int inter_ReadByte = this.SerialPortInstance.ReadByte();
                if (inter_ReadByte != -1)
                {
                    this.FullBuffer[this.ReceivedDataIndex] = (byte)inter_ReadByte;
                    this.ReceivedDataIndex++;
                    tmp_BytesReadedTotal++;

                    // Stops at exactly the requested count, so bytes of any later frame stay in
                    // the port.
                    if (tmp_BytesReadedTotal == this.TryReceiveData)
                        break;
                }
            }

            this.ReceivedDataIndex = 0;
            // Only a complete read reaches this point. A timeout returns early and leaves
            // m_SOFPrevious at its old value.
            this.m_SOFPrevious = tmp_BytesReadedTotal;

            return 0;
        }

        /// <summary>
        /// Drains the line one byte at a time, restarting the poll timer after each byte. It ends
        /// once no byte arrives within the 2000 ms poll window.
        /// </summary>
        private int ReceiveDataAPacket_inter_FirmwareUpgradeDownload()
        {
            do
            {
                // Asks for one byte per call, so each byte that arrives can restart the poll
                // timer.
                this.TryReceiveData = 1L;

                if (this.ReceiveDataPacket_ext() != 0)
                {
                    return 0;
                }

                // Exists data to read?
                if (this.m_SOFPrevious > 0)
                {
                    // Yes, data to read
                    this.StartTimeOut_Poll();
                }

            } while ((Environment.TickCount - this.m_TickCountBeginPoll) <= 100);

            return 0;

        }

        /// <summary>
        /// The response is valid when header bytes, data bytes and the checksum add up to a
        /// multiple of 256.
        /// </summary>
        private bool ProcessCommandResponse(ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialResponse pData)
        {
            int sm = 0;
            sm = pData.KEY + pData.ADR + pData.SRC + pData.ACK + pData.SLN + pData.CKS;

            if (pData.SLN > 0)
            {
                int j = 0;
                while (j < pData.SLN)
                {
                    sm = sm + pData.DTA[j];
                    j++;
                }
            }

            return ((sm % 256) == 0) ? true : false;
        }

        /// <summary>
        /// Only the low five bits of the two source bytes are compared, so 0x85 and 0xA5 match.
        /// </summary>
        private bool VerifyTypeOfCommunications(ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialCommand pData, ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialResponse pResponse)
        {
            int pDataSRC = pData.SRC & 31;
            int pResponseSRC = pResponse.SRC & 31;

            return (pDataSRC == pResponseSRC) ? true : false;
        }

        /// <summary>
        /// Reads a 5-byte header (key, address, source, ack, length) and rejects a wrong key or a
        /// length above 66, draining the line first. It then reads length+1 bytes of data and
        /// checksum, and checks checksum, address and source in that order. A non-Executed ack
        /// becomes the result only if all these checks pass.
        /// </summary>
        private short SendDataPacketAndReceiveResponse_inter_FirmwareUpgradeDownload(ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialCommand pData, 
            ref ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialResponse pResponse)
        {
            short pError = 0;
            long reads = 0;
            long want = 5;

            StartTimeOut_Poll();
            this.m_ReceivedDataIndex = 0;

            do
            {
                if (EndTimeOut_Poll())
                {
                    return ERROR_TIMEOUT;
                }

                // Asks only for the bytes still missing. A successful read returns the whole
                // count, so one pass normally completes the header.
                this.m_TryReiceiveData = want - reads;
                pError = ReceiveDataPacket_ext();

                if (pError != 0)
                {
                    int drainResult = ReceiveDataAPacket_inter_FirmwareUpgradeDownload();

                    return pError;
                }

                reads += m_SOFPrevious;
                
                if (m_SOFPrevious > 0)
                {
                    StartTimeOut_Poll();
                }

            } while (want != reads);

            this.m_ReceivedDataIndex = 0;

            pResponse.KEY = this.FullBuffer[0];
            pResponse.ADR = this.FullBuffer[1];
            pResponse.SRC = this.FullBuffer[2];
            pResponse.ACK = this.FullBuffer[3];
            pResponse.SLN = this.FullBuffer[4];


            if (pResponse.KEY != CLIQAPIResponseCommand.ValidKEY)
            {
                int drainResult = ReceiveDataAPacket_inter_FirmwareUpgradeDownload();
                return ERROR_RESPONSE_KEY;
            }

            // Rejecting lengths above 66 keeps the data read within 67 bytes of the buffer.
            if (pResponse.SLN > 66)
            {
                int drainResult = ReceiveDataAPacket_inter_FirmwareUpgradeDownload();
                return ERROR_RESPONSE_LENGTH;
            }

            pError = 0;

            bool inter_FirmwareLastErrorConvert = false;

            if (pResponse.ACK != (byte)CLIQAPIResponseACK.Executed)
            {
                // The ack is noted here, but the reads below reuse pError, so the flag brings the
                // ack back once all checks pass.
                pError = pResponse.ACK;
                inter_FirmwareLastErrorConvert = true;
            }

            reads = 0;
            StartTimeOut_Poll();

            // Length bytes of data followed by the one checksum byte. These overwrite the header
            // from index 0.
            want = pResponse.SLN + 1;

            this.m_ReceivedDataIndex = 0;

            do
            {
                if (EndTimeOut_Poll())
                {
                    return ERROR_TIMEOUT;
                }

                this.m_TryReiceiveData = want - reads;

                pError = ReceiveDataPacket_ext();

                if (pError != 0)
                {
                    int tmp_aux = ReceiveDataAPacket_inter_FirmwareUpgradeDownload();

                    return pError;
                }

                reads += m_SOFPrevious;
                if (m_SOFPrevious > 0)
                {
                    StartTimeOut_Poll();
                }

            } while (reads != want);

            pResponse.DTA = new byte[pResponse.SLN];

            Array.Copy(this.FullBuffer, pResponse.DTA, pResponse.SLN);

            // The checksum sits right after the data because this read phase started at index 0.
            pResponse.CKS = this.FullBuffer[pResponse.SLN];

            if (!ProcessCommandResponse(pResponse))
                return ERROR_RESPONSE_CHECKSUM;

            if (pData.ADR != pResponse.ADR)
                return ERROR_RESPONSE_ADDRESS;

            if (!VerifyTypeOfCommunications(pData, pResponse))
                return ERROR_RESPONSE_SOURCE;

            if (inter_FirmwareLastErrorConvert)
                pError = pResponse.ACK;

            return pError;
        }

        /// <summary>
        /// Lists the codes that do not end the exchange directly. InProgress makes the caller wait
        /// for another response; the others end its attempt with ERROR_RETRIES_EXCEEDED.
        /// </summary>
        private bool IsErrorCodeKnown(short pError)
        {
            if (pError == (short)CLIQAPIResponseACK.TimeOutReceivingResponse)
                return true;

            if (pError == (short)CLIQAPIResponseACK.WrongKeyInResponse)
                return true;

            if (pError == (short)CLIQAPIResponseACK.WrongAddressInResponse)
                return true;

            if (pError == (short)CLIQAPIResponseACK.WrongDataLengthInResponse)
                return true;

            if (pError == (short)CLIQAPIResponseACK.WrongChecksumInResponse)
                return true;

            if (pError == (short)CLIQAPIResponseACK.TimeOutWhileSending)
                return true;

            if (pError == (short)CLIQAPIResponseACK.WrongKeyInCommand)
                return true;

            if (pError == (short)CLIQAPIResponseACK.WrongChecksumInCommand)
                return true;

            if (pError == (short)CLIQAPIResponseACK.TimeOutWhileSWSendingCommandToPD)
                return true;

            if (pError == (short)CLIQAPIResponseACK.WrongKeySentToPD)
                return true;

            if (pError == (short)CLIQAPIResponseACK.WrongDataLengthSendToPD)
                return true;

            if (pError == (short)CLIQAPIResponseACK.WrongChecksumSentToPD)
                return true;

            if (pError == (short)CLIQAPIResponseACK.InProgress)
                return true;

            if (pError == ERROR_RESPONSE_CHECKSUM)
                return true;

            if (pError == ERROR_TIMEOUT)
                return true;

            return false;

        }

        /// <summary>
        /// Writes the packet and waits for an answer. A 0 or any unlisted code, including an
        /// unlisted ack, is returned as it is. An InProgress answer waits for a further response
        /// without writing again, and any other listed code ends the attempt.
        /// </summary>
        private int SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialCommand pData,
            ref ElvoTor.CLIQApi.CLIQAPICommands.Special.CLIQAPISpecialResponse pResponse)
        {
            // With one retry, the packet is written only once per call.
            int retries = 1;

            for (int i = 0; i < retries; i++)
            {
                short pError = this.SendDataPacket_inter_FirmwareUpgradeDownload(pData);

                if (pError == 0x0000)
                {
                    do
                    {
                        pError = this.SendDataPacketAndReceiveResponse_inter_FirmwareUpgradeDownload(pData, ref pResponse);

                        if ((pError == 0x0000) || (!this.IsErrorCodeKnown(pError)))
                            return pError;

                    } while (pError == (short)CLIQAPIResponseACK.InProgress);
                }
            }

            return ERROR_RETRIES_EXCEEDED;

        }

        /// <summary>
        /// Streams the hex file as page packets. If the script string's first five characters match
        /// one name, the whole image is built in memory in two passes and sent in chunks that never
        /// cross a 64-byte boundary. Otherwise bytes are grouped into runs of consecutive addresses
        /// inside one 64-byte page, and each run is sent when it ends. Returns 0 on success or the
        /// first error code met.
        /// </summary>
        private int DownloadScriptFirmwareUpgrade(short port, string script, byte[] firmware, short mode, int downloadOffset)
        {
            this.m_SOFTextFileContainer = firmware;
            this.m_SOFToken = 0;

            // A positive mode selects ReadNextIntelHexByteExtended and a mode of 0
            // ReadNextIntelHexByte, in both the whole-image and the page path.
            bool extendedRead = mode > 0;
            ushort highestAddress = 0;
            ushort lowestAddress = 0;
            ushort address = 0;
            ushort readAddress = 0;
            bool pageOpen = false;
            byte[] page = new byte[0];
            CLIQAPISpecialCommand command = new CLIQAPISpecialCommand();
            CLIQAPISpecialResponse response = new CLIQAPISpecialResponse();
            int offset = 0;
            int chunkSize = 0;
            int value = 0;
            bool endMarker = false;
            int result = 0;
            int error = 0;
            // Cleared so that only errors from this download are reported at the checks after the
            // reading loops.
            this.WINDOWS_LAST_ERROR_LINE = 0L;
            bool wholeImage = false;
            ushort pageBase = 65535;
            bool switchSent = false;

            // A script shorter than five characters makes Substring throw, and the empty string
            // given for an unknown firmware type is one such case.
            if (script.Substring(0, 5).ToUpper() == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331318))
                wholeImage = true;

            if (firmware.Length == 0)
                return ERROR_EMPTY_FIRMWARE;

            if (wholeImage)
            {
                this.m_SOFLineLength = 0;
                highestAddress = 0;
                // The lowest address starts at 65535 so the first byte read replaces it.
                lowestAddress = 65535;

                // First pass: address range of the image
                while (extendedRead
                    ? this.ReadNextIntelHexByteExtended(ref address, ref value, IntelHexReadMode.Image, ref endMarker)
                    : this.ReadNextIntelHexByte(ref address, ref value, IntelHexReadMode.Image, ref endMarker))
                {
                    if (address < lowestAddress)
                        lowestAddress = address;

                    if (address > highestAddress)
                        highestAddress = address;
                }

                MemoryStream imageStream = new MemoryStream();

                // Gaps between records stay 255: bytes at 0x0100 and 0x0103 give a 4-byte image
                // with two 255 bytes in the middle. If no byte was read, the highest address stays
                // 0 and the lowest 65535, the bound is negative, and the image is empty.
                for (int i = 1; i <= highestAddress - lowestAddress + 1; i++)
                    imageStream.WriteByte(255);

                // The second pass must read from the start again with no current record.
                this.m_SOFToken = 0;
                this.m_SOFLineLength = 0;
                byte[] image = imageStream.ToArray();

                // Second pass: fill the image
                while (extendedRead
                    ? this.ReadNextIntelHexByteExtended(ref address, ref value, IntelHexReadMode.Image, ref endMarker)
                    : this.ReadNextIntelHexByte(ref address, ref value, IntelHexReadMode.Image, ref endMarker))
                {
                    // Each byte lands at its address minus the lowest address, which the first
                    // pass makes a valid index.
                    image[address - lowestAddress] = (byte)value;
                }

                // Errors from either pass surface here. Reading that ends at a type 1 record
                // leaves the value at 0.
                if (this.WINDOWS_LAST_ERROR_LINE != 0L)
                    return (int)this.WINDOWS_LAST_ERROR_LINE;

                // Send the image in 64 bytes pages
                offset = 0;
                address = lowestAddress;

                while (offset < image.Length)
                {
                    chunkSize = image.Length - offset;

                    // ANDing with -64 clears the low six bits. If the last remaining byte falls in
                    // a different 64-byte page, the chunk is cut at the page end. From 0x0130 with
                    // 100 bytes left, 0x0130|63 = 0x013F, so 16 bytes go first.
                    if (((ushort)(address + chunkSize - 1) & -64) != (address & -64))
                        chunkSize = (ushort)(address | 63) - address + 1;

                    // The chunk is the start address, low byte first, followed by the image bytes.
                    byte[] chunk = new byte[2 + chunkSize];
                    chunk[0] = this.LowByte(address);
                    chunk[1] = this.HighByte(address);
                    Array.Copy(image, offset, chunk, 2, chunkSize);

                    result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_PAGE, chunk, ref command);
                    if (result != 0)
                        return result;

                    result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                    if (result != 0)
                        return result;

                    offset += chunkSize;
                    address = (ushort)(address + chunkSize);
                }
            }
            else
            {
                this.m_SOFLineLength = 0;
                pageOpen = false;

                if (extendedRead)
                {
                    while (this.ReadNextIntelHexByteExtended(ref readAddress, ref value, IntelHexReadMode.Pages, ref endMarker))
                    {
                        if (pageOpen)
                        {
                            // A run ends when the next byte is not at the expected address or lies
                            // in a different 64-byte page from the run's start.
                            if (readAddress != address || (readAddress & -64) != pageBase)
                            {
                                // address is one past the run's last byte and the run began at an
                                // even address, so an odd address means an odd number of bytes.
                                if ((address & 1) != 0)
                                    return ERROR_HEX_ODD_END_ADDRESS;

                                // A finished run is sent only when the address of the byte that
                                // ends it lies above downloadOffset.
                                if (readAddress > downloadOffset)
                                {
                                    result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_PAGE, page, ref command);
                                    if (result != 0)
                                        return result;

                                    result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                                    if (result != 0)
                                        return result;
                                }

                                pageOpen = false;
                            }
                            else
                            {
                                // The page grows by one byte at a time and the expected address
                                // moves with it.
                                Array.Resize<byte>(ref page, page.Length + 1);
                                page[page.Length - 1] = (byte)value;
                                address++;
                            }
                        }

                        if (!pageOpen)
                        {
                            // Runs must start at an even address. An odd start ends the loop and
                            // returns ERROR_HEX_ODD_START_ADDRESS.
                            if ((readAddress & 1) != 0)
                            {
                                error = ERROR_HEX_ODD_START_ADDRESS;
                                break;
                            }

                            Array.Resize<byte>(ref page, page.Length + 3);
                            page[page.Length - 3] = this.LowByte(readAddress);
                            page[page.Length - 2] = this.HighByte(readAddress);
                            page[page.Length - 1] = (byte)value;
                            pageBase = (ushort)(readAddress & -64);
                            address = (ushort)(readAddress + 1);
                            pageOpen = true;
                        }
                    }
                }
                else
                {
                    while (this.ReadNextIntelHexByte(ref readAddress, ref value, IntelHexReadMode.Pages, ref endMarker))
                    {
                        // On the first byte read after a type 4 record, the page built so far is
                        // sent and a new page starts with that byte. The switch command is then
                        // sent and downloadOffset drops to 0, so every later run is sent.
                        if (endMarker && !switchSent)
                        {
                            switchSent = true;

                            result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_PAGE, page, ref command);
                            if (result != 0)
                                return result;

                            result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                            if (result != 0)
                                return result;

                            if ((readAddress & 1) != 0)
                            {
                                error = ERROR_HEX_ODD_START_ADDRESS;
                                break;
                            }

                            page = new byte[3];
                            page[0] = this.LowByte(readAddress);
                            page[1] = this.HighByte(readAddress);
                            page[2] = (byte)value;
                            pageBase = (ushort)(readAddress & -64);
                            address = (ushort)(readAddress + 1);
                            pageOpen = true;

                            result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_SWITCH, new byte[0], ref command);
                            if (result != 0)
                            {
                                this.WINDOWS_LAST_ERROR_LINE = ERROR_DOWNLOAD_SWITCH;
                                break;
                            }

                            result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                            downloadOffset = 0;
                        }
                        else if (pageOpen)
                        {
                            if (readAddress != address || (readAddress & -64) != pageBase)
                            {
                                if ((address & 1) != 0)
                                    return ERROR_HEX_ODD_END_ADDRESS;

                                if (readAddress > downloadOffset)
                                {
                                    result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_PAGE, page, ref command);
                                    if (result != 0)
                                        return result;

                                    result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                                    if (result != 0)
                                        return result;
                                }

                                pageOpen = false;
                            }
                            else
                            {
                                Array.Resize<byte>(ref page, page.Length + 1);
                                page[page.Length - 1] = (byte)value;
                                address++;
                            }
                        }

                        if (!pageOpen)
                        {
                            if ((readAddress & 1) != 0)
                            {
                                error = ERROR_HEX_ODD_START_ADDRESS;
                                break;
                            }

                            page = new byte[3];
                            page[0] = this.LowByte(readAddress);
                            page[1] = this.HighByte(readAddress);
                            page[2] = (byte)value;
                            pageBase = (ushort)(readAddress & -64);
                            address = (ushort)(readAddress + 1);
                            pageOpen = true;
                        }
                    }
                }

                // An odd start takes priority over a reader error.
                if (error != 0)
                    return error;

                if (this.WINDOWS_LAST_ERROR_LINE != 0L)
                    return (int)this.WINDOWS_LAST_ERROR_LINE;

                // Send the last page
                if (pageOpen)
                {
                    if ((address & 1) != 0)
                        return ERROR_HEX_ODD_START_ADDRESS;

                    result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_PAGE, page, ref command);
                    if (result != 0)
                        return result;

                    result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                    if (result != 0)
                        return result;
                }
            }

            // After a last page is sent, this holds that send's result, which is 0 on success.
            return result;
        }

        /// <summary>
        /// Follows DownloadScriptFirmwareUpgrade step for step. In its extended page branch, each
        /// new run starts from a fresh three-byte page array.
        /// </summary>
        private int DownloadScriptFirmwareUpgradeIndirect(short port, string script, byte[] firmware, short mode, int downloadOffset)
        {
            this.m_SOFTextFileContainer = firmware;
            this.m_SOFToken = 0;

            bool extendedRead = mode > 0;
            ushort highestAddress = 0;
            ushort lowestAddress = 0;
            ushort address = 0;
            ushort readAddress = 0;
            bool pageOpen = false;
            byte[] page = new byte[0];
            CLIQAPISpecialCommand command = new CLIQAPISpecialCommand();
            CLIQAPISpecialResponse response = new CLIQAPISpecialResponse();
            int offset = 0;
            int chunkSize = 0;
            int value = 0;
            bool endMarker = false;
            int result = 0;
            int error = 0;
            this.WINDOWS_LAST_ERROR_LINE = 0L;
            bool wholeImage = false;
            ushort pageBase = 65535;
            bool switchSent = false;

            if (script.Substring(0, 5).ToUpper() == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331318))
                wholeImage = true;

            if (firmware.Length == 0)
                return ERROR_EMPTY_FIRMWARE;

            if (wholeImage)
            {
                this.m_SOFLineLength = 0;
                highestAddress = 0;
                lowestAddress = 65535;

                // First pass: address range of the image
                while (extendedRead
                    ? this.ReadNextIntelHexByteExtended(ref address, ref value, IntelHexReadMode.Image, ref endMarker)
                    : this.ReadNextIntelHexByte(ref address, ref value, IntelHexReadMode.Image, ref endMarker))
                {
                    if (address < lowestAddress)
                        lowestAddress = address;

                    if (address > highestAddress)
                        highestAddress = address;
                }

                MemoryStream imageStream = new MemoryStream();

                for (int i = 1; i <= highestAddress - lowestAddress + 1; i++)
                    imageStream.WriteByte(255);

                this.m_SOFToken = 0;
                this.m_SOFLineLength = 0;
                byte[] image = imageStream.ToArray();

                // Second pass: fill the image
                while (extendedRead
                    ? this.ReadNextIntelHexByteExtended(ref address, ref value, IntelHexReadMode.Image, ref endMarker)
                    : this.ReadNextIntelHexByte(ref address, ref value, IntelHexReadMode.Image, ref endMarker))
                {
                    image[address - lowestAddress] = (byte)value;
                }

                if (this.WINDOWS_LAST_ERROR_LINE != 0L)
                    return (int)this.WINDOWS_LAST_ERROR_LINE;

                // Send the image in 64 bytes pages
                offset = 0;
                address = lowestAddress;

                while (offset < image.Length)
                {
                    chunkSize = image.Length - offset;

                    if (((ushort)(address + chunkSize - 1) & -64) != (address & -64))
                        chunkSize = (ushort)(address | 63) - address + 1;

                    byte[] chunk = new byte[2 + chunkSize];
                    chunk[0] = this.LowByte(address);
                    chunk[1] = this.HighByte(address);
                    Array.Copy(image, offset, chunk, 2, chunkSize);

                    result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_PAGE, chunk, ref command);
                    if (result != 0)
                        return result;

                    result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                    if (result != 0)
                        return result;

                    offset += chunkSize;
                    address = (ushort)(address + chunkSize);
                }
            }
            else
            {
                this.m_SOFLineLength = 0;
                pageOpen = false;

                if (extendedRead)
                {
                    while (this.ReadNextIntelHexByteExtended(ref readAddress, ref value, IntelHexReadMode.Pages, ref endMarker))
                    {
                        if (pageOpen)
                        {
                            if (readAddress != address || (readAddress & -64) != pageBase)
                            {
                                if ((address & 1) != 0)
                                    return ERROR_HEX_ODD_END_ADDRESS;

                                if (readAddress > downloadOffset)
                                {
                                    result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_PAGE, page, ref command);
                                    if (result != 0)
                                        return result;

                                    result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                                    if (result != 0)
                                        return result;
                                }

                                pageOpen = false;
                            }
                            else
                            {
                                Array.Resize<byte>(ref page, page.Length + 1);
                                page[page.Length - 1] = (byte)value;
                                address++;
                            }
                        }

                        if (!pageOpen)
                        {
                            if ((readAddress & 1) != 0)
                            {
                                error = ERROR_HEX_ODD_START_ADDRESS;
                                break;
                            }

                            // Each run starts a new array holding the address, low byte first, and
                            // the first data byte.
                            page = new byte[3];
                            page[0] = this.LowByte(readAddress);
                            page[1] = this.HighByte(readAddress);
                            page[2] = (byte)value;
                            pageBase = (ushort)(readAddress & -64);
                            address = (ushort)(readAddress + 1);
                            pageOpen = true;
                        }
                    }
                }
                else
                {
                    while (this.ReadNextIntelHexByte(ref readAddress, ref value, IntelHexReadMode.Pages, ref endMarker))
                    {
                        if (endMarker && !switchSent)
                        {
                            switchSent = true;

                            result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_PAGE, page, ref command);
                            if (result != 0)
                                return result;

                            result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                            if (result != 0)
                                return result;

                            if ((readAddress & 1) != 0)
                            {
                                error = ERROR_HEX_ODD_START_ADDRESS;
                                break;
                            }

                            page = new byte[3];
                            page[0] = this.LowByte(readAddress);
                            page[1] = this.HighByte(readAddress);
                            page[2] = (byte)value;
                            pageBase = (ushort)(readAddress & -64);
                            address = (ushort)(readAddress + 1);
                            pageOpen = true;

                            result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_SWITCH, new byte[0], ref command);
                            if (result != 0)
                            {
                                this.WINDOWS_LAST_ERROR_LINE = ERROR_DOWNLOAD_SWITCH;
                                break;
                            }

                            result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                            downloadOffset = 0;
                        }
                        else if (pageOpen)
                        {
                            if (readAddress != address || (readAddress & -64) != pageBase)
                            {
                                if ((address & 1) != 0)
                                    return ERROR_HEX_ODD_END_ADDRESS;

                                if (readAddress > downloadOffset)
                                {
                                    result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_PAGE, page, ref command);
                                    if (result != 0)
                                        return result;

                                    result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                                    if (result != 0)
                                        return result;
                                }

                                pageOpen = false;
                            }
                            else
                            {
                                Array.Resize<byte>(ref page, page.Length + 1);
                                page[page.Length - 1] = (byte)value;
                                address++;
                            }
                        }

                        if (!pageOpen)
                        {
                            if ((readAddress & 1) != 0)
                            {
                                error = ERROR_HEX_ODD_START_ADDRESS;
                                break;
                            }

                            page = new byte[3];
                            page[0] = this.LowByte(readAddress);
                            page[1] = this.HighByte(readAddress);
                            page[2] = (byte)value;
                            pageBase = (ushort)(readAddress & -64);
                            address = (ushort)(readAddress + 1);
                            pageOpen = true;
                        }
                    }
                }

                if (error != 0)
                    return error;

                if (this.WINDOWS_LAST_ERROR_LINE != 0L)
                    return (int)this.WINDOWS_LAST_ERROR_LINE;

                // Send the last page
                if (pageOpen)
                {
                    if ((address & 1) != 0)
                        return ERROR_HEX_ODD_START_ADDRESS;

                    result = this.BuildCommandPacket_inter_UploadingFWUpgrade(port, CMD_DOWNLOAD_PAGE, page, ref command);
                    if (result != 0)
                        return result;

                    result = this.SendCommandsAndWaitResponse_inter_FirmwareUpgradeDownload(ref command, ref response);
                    if (result != 0)
                        return result;
                }
            }

            return result;
        }

        /// <summary>
        /// SystemKey is 1, Key 2, Cylinder 3 and PD 4; anything else is 0. GetDestinationAddress
        /// maps only 1, 2, 3 and 5, so 4 and 0 both give destination 0.
        /// </summary>
        private short ConvertCLIQAPIPDPortToShort(CLIQAPIPDPort pdPort)
        {
            switch (pdPort)
            {
                case CLIQAPIPDPort.SystemKey:
                    return 1;

                case CLIQAPIPDPort.Key:
                    return 2;

                case CLIQAPIPDPort.Cylinder:
                    return 3;

                case CLIQAPIPDPort.PD:
                    return 4;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// One byte per character. Convert.ToByte throws for a character above 255.
        /// </summary>
        private byte[] ConvertStringToByteArray(string text)
        {
            byte[] result = new byte[text.Length];

            for (int i = 0; i < text.Length; i++)
                result[i] = Convert.ToByte(text[i]);

            return result;
        }

        /// <summary>
        /// Joins a leading string chosen by type, then major, minor and stamp with the same
        /// separator the parser splits on, then a trailing string. An unknown type gives an empty
        /// string.
        /// </summary>
        private string ConvertEncryptedFirmwareToString(EncryptedFirmware encryptedFirmware)
        {
            switch (encryptedFirmware.Type)
            {
                case EncryptedFirmwareType.Key:
                    return A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331329) + encryptedFirmware.Version.Major.ToString()
                        + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(2370) + encryptedFirmware.Version.Minor.ToString()
                        + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(2370) + encryptedFirmware.Version.Stamp.ToString()
                        + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331342);

                case EncryptedFirmwareType.CKey:
                    return A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331351) + encryptedFirmware.Version.Major.ToString()
                        + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(2370) + encryptedFirmware.Version.Minor.ToString()
                        + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(2370) + encryptedFirmware.Version.Stamp.ToString()
                        + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331342);

                case EncryptedFirmwareType.Cylinder:
                    return A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331370) + encryptedFirmware.Version.Major.ToString()
                        + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(2370) + encryptedFirmware.Version.Minor.ToString()
                        + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(2370) + encryptedFirmware.Version.Stamp.ToString()
                        + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331342);

                default:
                    return "";
            }
        }

        /// <summary>
        /// Built like the firmware string, from the given firmware's version, with a leading string
        /// of its own.
        /// </summary>
        private string ConvertEncryptedDownloaderToString(EncryptedFirmware encryptedFirmware)
        {
            return A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331385) + encryptedFirmware.Version.Major.ToString()
                + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(2370) + encryptedFirmware.Version.Minor.ToString()
                + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(2370) + encryptedFirmware.Version.Stamp.ToString()
                + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1331342);
        }

        private void SetCKeyInCylinderUpgraderMode(CLIQAPIPDPort pdPort, int imageType, int size, ProtectedBytes sessionKey)
        {
            CLIQAPISetCKeyInCylinderUpgraderModeCommand cmd = new CLIQAPISetCKeyInCylinderUpgraderModeCommand(imageType, size, sessionKey);
            cmd.Send(pdPort);
        }

        /// <summary>
        /// Sends image type 0 and size 0, which ReadResultsIndirectFirmwareUpgrade uses to leave
        /// upgrader mode.
        /// </summary>
        private void SetCKeyInCylinderUpgraderMode(CLIQAPIPDPort pdPort, ProtectedBytes sessionKey)
        {
            CLIQAPISetCKeyInCylinderUpgraderModeCommand cmd = new CLIQAPISetCKeyInCylinderUpgraderModeCommand(0, 0, sessionKey);
            cmd.Send(pdPort);
        }

        /// <summary>
        /// Reads the first two characters as hex: "1a" gives 26. A non-hex character counts as 16.
        /// </summary>
        private int HexStringToInt(string text)
        {
            string upperText = text.ToUpper();

            return this.HexCharToValue(upperText[0]) * 16 + this.HexCharToValue(upperText[1]);
        }

        /// <summary>
        /// Adds up the byte-count field of every line as the firmware size. That size, 256 and
        /// three fixed reserves (312, 110, 50) are subtracted from the CKey memory, and the rest is
        /// divided by 12 with a floor of 100. Memory of 32768 with 20000 counted bytes gives
        /// (32512-20472)/12 = 1003, and a negative result gives 100.
        /// </summary>
        private int GetLOALMaxSize(int totalMemorySize, byte[] firmware)
        {
            int minimumSize = 100;
            int reservedA = 312;
            int reservedB = 110;
            int reservedC = 50;
            int firmwareSize = 0;

            StreamReader reader = new StreamReader(new MemoryStream(firmware));

            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                // Sums the two hex characters at index 1 of every line. A line shorter than 3
                // characters makes Substring throw.
                firmwareSize += this.HexStringToInt(line.Substring(1, 2));
            }

            int size = (totalMemorySize - 256 - (firmwareSize + reservedA + reservedB + reservedC)) / 12;

            if (minimumSize > size)
                return minimumSize;

            return size;
        }

        /// <summary>
        /// Only EE cylinders have sides: UID 1 gives the A side and any other UID the B side. All
        /// other types give None.
        /// </summary>
        private CylinderSide DetermineSide(Cylinder cylinder, int uid)
        {
            if (cylinder.Type == CylinderType.EE)
            {
                if (uid == 1)
                    return CylinderSide.ASide;

                return CylinderSide.BSide;
            }

            return CylinderSide.None;
        }

        private enum IntelHexReadMode : int
        {
            None = 0,
            Image = 1,
            Pages = 2,
        }
    }
}
