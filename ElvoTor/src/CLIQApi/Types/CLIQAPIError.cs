/*
 * Result codes used across the API, for example by ICLIQAPIComPort.SendCommand. The values fall in
 * four bands: 0 and 1 for success and generic failure, 16 to 21 for pending acknowledges, 0x9A to
 * 0xD0 for COM port and framing failures, and 0x2730 upward for acknowledge errors. Some members
 * carry a ThrowCLIQException attribute that names an exception type from the imported ACK or
 * QueryAndResponse namespaces.
 */
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Utils;

namespace ElvoTor.CLIQApi.Types
{
    public enum CLIQAPIError : int
    {
        /// <summary>
        /// Operation successful
        /// </summary>
        OK = 0,

        /// <summary>
        /// Generic error. This error is assigned when errors not through the API are returned. These errors may be specific to the operating system
        /// </summary>
        Unknown = 1,

        // ACK pending

        /// <summary>
        /// Acknowledge 16 (In-progress)
        /// </summary>
        InProgress = 16,
        /// <summary>
        /// Acknowledge 17 (Exected)
        /// </summary>
        Executed = 17,
        /// <summary>
        /// Acknowledge 18 (No change)
        /// </summary>
        NoChange = 18,
        /// <summary>
        /// (ACK_InSequence = ACK_InProgress)
        /// </summary>
        InSequence = 21,

        // .NET exceptions

        ComPortCannotBeClosed = 0x9A,
        /// <summary>
        /// The COM port codes 0x9A and 0x9B are also CLIQAPIResponseACK codes with other meanings
        /// (WrongDataLengthSendToPD, WrongChecksumSentToPD). A raw ACK byte cast here without the
        /// 0x2710 offset therefore reads as a COM port error.
        /// </summary>
        ComPortNotOpened = 0x9B,
        ComPortSendingTimeOut = 0x9C,

        QueryDataLengthTooBig = 0xC9,

        /// <summary>
        /// The attribute links this member to
        /// CLIQAPIQueryAndResponseNumberOfAttemptsReachedException; members without the attribute
        /// carry no such link.
        /// </summary>
        [ThrowCLIQException(typeof(CLIQAPIQueryAndResponseNumberOfAttemptsReachedException))]
        NumberOfAttemptsReached = 0xCA,
        ReceivedChecksumError = 0xCB,
        ReceivingTimeout = 0xCC,
        ReceivedWrongCommandKey = 0xCD,
        ReceivedWrongCommandLength = 0xCE,
        ReceivedWrongCommandMark = 0xCF,
        ReceivedWrongCommandAddress = 0xD0,

        /// <summary>
        /// Each ACKError value is 0x2710 plus the CLIQAPIResponseACK code of the same name. For
        /// example, UnknownCommandCode 0x20 gives 0x2730, ElementNotPresent 0x80 gives 0x2790, and
        /// WrongChecksumSentToPD 0x9B gives 0x27AB.
        /// </summary>
        [ThrowCLIQException(typeof(CLIQAPIACKUnknownCommandCodeException))]
        ACKError_UnknownCommandCode = 0x2730,
        ACKError_AuthenticationFailed = 0x2731,
        ACKError_TaskMACCheckFailed = 0x2732,
        ACKError_KeyNotAuthorized = 0x2733,
        ACKError_UnknownFCode = 0x2735,
        ACKError_WrongMode = 0x2736,
        ACK_Error_PINDisabled = 0x273A,
        ACKError_KeySequenceError = 0x273B,
        ACKError_SettingsMismatch = 0x273D,
        ACKError_CannotAddKeyToLOUK = 0x2740,

        [ThrowCLIQException(typeof(CLIQAPIACKCKeyOutOfMemoryException))]
        ACKError_OutOfMemory = 0x2741,

        [ThrowCLIQException(typeof(CLIQAPIACKInvalidIndexException))]
        ACKError_InvalidIndex = 0x2742,

        ACKError_MustReadResultBeforeDeleting = 0x2743,
        ACKError_BadDataInCommand = 0x2744,
        ACKError_ItemWasDeleted = 0x2745,
        ACKError_WriteDataError = 0x2750,
        ACKError_MemoryCorrupted = 0x2751,

        [ThrowCLIQException(typeof(CLIQAPIACKElementNotPresentException))]
        ACKError_ElementNotPresent = 0x2790,
        ACKError_NoAnswerReceived = 0x2791,
        ACKError_TimeOutReceivingResponse = 0x2792,
        ACKError_WrongKeyInResponse = 0x2793,
        ACKError_WrongAddressInResponse = 0x2794,
        ACKError_WrongMarkInResponse = 0x2795,
        ACKError_WrongDataLengthInResponse = 0x2796,
        ACKError_WrongChecksumInResponse = 0x2797,
        ACKError_TimeOutWhileSending = 0x2798,
        ACKError_WrongKeyInCommand = 0x2799,
        ACKError_WrongMessageLengthInCommand = 0x279A,
        ACKError_WrongChecksumInCommand = 0x279B,
        ACKError_AnotherCommandInProgress = 0x279C,
        ACKError_SystemKeyIsMissing = 0x279D,
        ACKError_TimeOutWhileSWSendingCommandToPD = 0x27A8,
        ACKError_WrongKeySentToPD = 0x27A9,
        ACKError_WrongDataLengthSendToPD = 0x27AA,
        ACKError_WrongChecksumSentToPD = 0x27AB,
    }
}
