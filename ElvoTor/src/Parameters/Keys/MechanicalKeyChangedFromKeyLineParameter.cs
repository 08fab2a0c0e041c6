/*
 * Records a mechanical key's move between two key lines by their integer IDs; the constructor
 * takes the old ID before the new one.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys;

public class MechanicalKeyChangedFromKeyLineParameter : ParameterBase
{
    public MechanicalKeyChangedFromKeyLineParameter(int idOldKeyLine, int idNewKeyLine)
    {
        IDOldKeyLine = idOldKeyLine;
        IDNewKeyLine = idNewKeyLine;
    }

    public int IDOldKeyLine { get; internal set; }
    public int IDNewKeyLine { get; internal set; }
}
