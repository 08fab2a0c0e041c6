
namespace ElvoTor.CLIQApi.CLIQAPICommands.Special;

/// <summary>
/// Represents a special command for the CLIQAPI.
/// </summary>
public class CLIQAPISpecialCommand
{
    #region Properties

    /// <summary>
    /// The special command key, actually ? instead of !
    /// </summary>
    public byte KEY { get; set; }

    /// <summary>
    /// The special address
    /// </summary>
    public byte ADR { get; set; }

    /// <summary>
    /// The special source
    /// </summary>
    public byte SRC { get; set; }

    /// <summary>
    /// The special command
    /// </summary>
    public byte CMD { get; set; }

    /// <summary>
    /// The special data length
    /// </summary>
    public byte SLN { get; set; }

    /// <summary>
    /// The special data
    /// </summary>
    public byte[] DTA { get; set; }

    /// <summary>
    /// The checksum
    /// </summary>
    public byte CKS { get; set; }

    #endregion

    #region Ctor

    /// <summary>
    /// Constructor of the special command class
    /// </summary>
    public CLIQAPISpecialCommand()
    {
        // DTA starts as an empty array rather than null, so a frame with no data has length zero.
        DTA = new byte[0];
    }

    #endregion
}
