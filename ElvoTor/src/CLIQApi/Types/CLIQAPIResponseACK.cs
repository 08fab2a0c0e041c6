/*
 * One-byte acknowledge codes in bands: 0x01 to 0x03 for download replies, 0x10 to 0x15 for
 * progress, 0x20 to 0x41 for task execution errors, and 0x80 to 0x9B for communication errors.
 * CLIQAPIError repeats 0x10, 0x11, 0x12 and 0x15 at the same values and mirrors most codes from
 * 0x20 upward at 0x2710 plus the code.
 */
namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Responses
    /// </summary>
    public enum CLIQAPIResponseACK : int
    {
        None = 0x000,

        /* Download reply information */
        Downloaded = 0x01,
        Active = 0x02,
        Uploaded = 0x03,

        InProgress = 0x10,
        Executed = 0x11,
        NoChange = 0x12,

        InSequence = 0x15,

        /* Task execution information */

        UnknownCommandCode = 0x20,
        AuthenticationFailed = 0x21,
        TaskMACCheckFailed = 0x22,
        KeyNotAuthorized = 0x23,

        UnknownFCode = 0x25,
        WrongMode = 0x26,
        /// <summary>
        /// NoQuartz, TimeNotSet and NATFull (0x27 to 0x29) have no CLIQAPIError member, and neither
        /// does KeyDisabled (0x2C).
        /// </summary>
        NoQuartz = 0x27,
        TimeNotSet = 0x28,
        NATFull = 0x29,

        PINDisabled = 0x2A,
        KeySequenceError = 0x2B,
        KeyDisabled = 0x2C,

        SettingsMismatch = 0x2D,

        CannotAddKeyToLOUK = 0x30,
        OutOfMemory = 0x31,
        InvalidIndex = 0x32,
        MustReadResultBeforeDeleting = 0x33,
        BadDataInCommand = 0x34,
        ItemWasDeleted = 0x35,
        /// <summary>
        /// NoGSID, WrongCRC16 and WrongPhase likewise have no CLIQAPIError counterpart.
        /// </summary>
        NoGSID = 0x36,
        WrongCRC16 = 0x37,
        WrongPhase = 0x38,

        WriteDataError = 0x40,
        MemoryCorrupted = 0x41,

        ElementNotPresent = 0x80,
        NoAnswerReceived = 0x81,
        TimeOutReceivingResponse = 0x82,
        WrongKeyInResponse = 0x83,
        WrongAddressInResponse = 0x84,
        WrongMarkInResponse = 0x85,
        WrongDataLengthInResponse = 0x86,
        WrongChecksumInResponse = 0x87,
        TimeOutWhileSending = 0x88,
        WrongKeyInCommand = 0x89,
        WrongMessageLengthInCommand = 0x8A,
        WrongChecksumInCommand = 0x8B,
        AnotherCommandInProgress = 0x8C,
        SystemKeyIsMissing = 0x8D,

        TimeOutWhileSWSendingCommandToPD = 0x98,
        WrongKeySentToPD = 0x99,
        WrongDataLengthSendToPD = 0x9A,
        WrongChecksumSentToPD = 0x9B
    }
}
