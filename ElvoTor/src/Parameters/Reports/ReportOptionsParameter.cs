/*
 * Holds four independent check flags: A side, B side and their mechanical variants. They are taken
 * in that order, and because all four are bool, a swapped argument compiles silently. Internal
 * setters allow changes within the assembly.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Reports
{
    public class ReportOptionsParameter : ParameterBase
    {
        public ReportOptionsParameter(bool aSideChecked, bool bSideChecked, bool aSideMechanicalChecked, bool bSideMechanicalChecked)
        {
            ASideChecked = aSideChecked;
            BSideChecked = bSideChecked;
            ASideMechanicalChecked = aSideMechanicalChecked;
            BSideMechanicalChecked = bSideMechanicalChecked;
        }

        public bool ASideChecked { get; internal set; }
        public bool BSideChecked { get; internal set; }
        public bool ASideMechanicalChecked { get; internal set; }
        public bool BSideMechanicalChecked { get; internal set; }
    }
}
