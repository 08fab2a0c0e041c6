/*
 * Holds an entity's identifying values for business log messages and renders them as a text block
 * headed "<Entity ID>". Integer fields use -1 to mean unset and the enum fields use None, and
 * ToString skips any unset value. When either second value (GroupB or UIDB) is set, isGroupRanged
 * switches the group and UID lines to an A/B layout; otherwise single Group and UID lines are
 * written. A group number equal to MasterCKeyGroup.Value is shown with localized text from the
 * ILanguageManager resolved through ServiceLocator.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel.Base;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Utils.DependencyInjection;

using System;
using System.Text;

namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    public class LogBusinessCLIQEntityIDInformation : LogBusinessEntityBaseInformation
    {
        #region Attributes

        private LogBusinessEntityAACode _aa;
        private string _mKS;
        private LogBusinessEntityFCode _f;
        private int _group;
        private int _groupB;
        private int _uid;
        private int _uidB;

        #endregion

        #region Constructor

        /// <summary>
        /// Every value starts unset: None for the enums, null for MKS and -1 for the integers, so
        /// ToString prints only the header.
        /// </summary>
        public LogBusinessCLIQEntityIDInformation()
        {
            AA = LogBusinessEntityAACode.None;
            MKS = null;
            F = LogBusinessEntityFCode.None;
            Group = -1;
            GroupB = -1;
            UID = -1;
            UIDB = -1;
        }

        /// <summary>
        /// Single-entity form: the B values are forced to -1, so the output uses plain Group and
        /// UID lines.
        /// </summary>
        public LogBusinessCLIQEntityIDInformation(LogBusinessEntityAACode aa, string mks, LogBusinessEntityFCode f, int group, int uid)
        {
            AA = aa;
            MKS = mks;
            F = f;
            Group = group;
            UID = uid;
            GroupB = -1;
            UIDB = -1;
        }


        /// <summary>
        /// F is not assigned here and keeps the enum's default value; ToString omits the F line
        /// only when that value equals None.
        /// </summary>
        public LogBusinessCLIQEntityIDInformation(LogBusinessEntityAACode aa, string mks, int group, int uid)
        {
            AA = aa;
            MKS = mks;
            Group = group;
            UID = uid;
            GroupB = -1;
            UIDB = -1;
        }

        /// <summary>
        /// Range form: passing anything other than -1 for groupB or uidB makes isGroupRanged true
        /// and switches the output to A/B labels.
        /// </summary>
        public LogBusinessCLIQEntityIDInformation(LogBusinessEntityAACode aa, string mks, LogBusinessEntityFCode f, int groupA, int groupB, int uidA, int uidB)
        {
            AA = aa;
            MKS = mks;
            F = f;
            Group = groupA;
            GroupB = groupB;
            UID = uidA;
            UIDB = uidB;
        }

        #endregion

        #region Getter and Setter

        public LogBusinessEntityAACode AA { get => _aa; set => _aa = value; }

        public string MKS { get => _mKS; set => _mKS = value; }

        public LogBusinessEntityFCode F { get => _f; set => _f = value; }

        public int Group { get => _group; set => _group = value; }

        public int GroupB { get => _groupB; set => _groupB = value; }

        public int UID { get => _uid; set => _uid = value; }

        public int UIDB { get => _uidB; set => _uidB = value; }
        #endregion

        #region Methods


        /// <summary>
        /// The header is followed by Environment.NewLine, then each field line starts with "\n",
        /// and the block ends with one more Environment.NewLine. The AA line shows the numeric code
        /// first and the name from AACode in parentheses, while the F line shows the FCode text
        /// first and the number in parentheses.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\n<Entity ID>");
            sb.Append(Environment.NewLine);

            if (AA != LogBusinessEntityAACode.None)
            {
                sb.Append("\nAA: { ");
                sb.Append((int)AA);
                sb.Append(" } (");
                sb.Append(AACode.FromLogBusiness(AA).ToCompanyName());
                sb.Append(") ");
            }

            if (MKS != null)
            {
                sb.Append("\nMKS: { ");
                sb.Append(MKS);
                sb.Append(" } ");
            }

            if(F != LogBusinessEntityFCode.None)
            {
                sb.Append("\nF: { ");
                sb.Append(FCode.FromLogBusiness(F).ToString());
                sb.Append(" } (");
                sb.Append(string.Format("{0}", (int)F));
                sb.Append(") ");
            }

            // Example: Group 5 and UID 10 with both B values at -1 give "Group: { 5 }" and "UID: {
            // 10 }". With UIDB 20 also set, the output becomes "Group A: { 5 }", "UID A: { 10 }"
            // and "UID B: { 20 }", with no Group B line because GroupB is still -1.
            if(!isGroupRanged())
            {
                if (Group != -1)
                {
                    sb.Append("\nGroup: { ");
                    // The localized text takes the number's place inside the braces, and the
                    // number is then repeated in parentheses.
                    if (Group == MasterCKeyGroup.Value)
                    {
                        sb.Append(ServiceLocator.Current.GetService<ILanguageManager>()["KMasterCKeyGroup"]);
                        sb.Append(" } (");
                        sb.Append(string.Format("{0}", Group));
                        sb.Append(") ");
                    }
                    else
                    {
                        sb.Append(Group.ToString());
                        sb.Append(" } ");
                    }
                }
            }
            else
            {
                if (Group != -1)
                {
                    sb.Append("\nGroup A: { ");
                    if (Group == MasterCKeyGroup.Value)
                    {
                        sb.Append(ServiceLocator.Current.GetService<ILanguageManager>()["KMasterCKeyGroup"]);
                        sb.Append(" } (");
                        sb.Append(string.Format("{0}", Group));
                        sb.Append(") ");
                    }
                    else
                    {
                        sb.Append(Group.ToString());
                        sb.Append(" } ");
                    }

                }

                if (GroupB != -1)
                {
                    sb.Append("\nGroup B: { ");
                    if (GroupB == MasterCKeyGroup.Value)
                    {
                        sb.Append(ServiceLocator.Current.GetService<ILanguageManager>()["KMasterCKeyGroup"]);
                        sb.Append(" } (");
                        sb.Append(string.Format("{0}", GroupB));
                        sb.Append(") ");
                    }
                    else
                    {
                        sb.Append(GroupB.ToString());
                        sb.Append(" } ");
                    }

                }

            }

            // Uses the same ranged test as the group lines, so the group and UID labels always
            // agree.
            if (!isGroupRanged())
            {
                if (UID != -1)
                {
                    sb.Append("\nUID: { ");
                    sb.Append(UID.ToString());
                    sb.Append(" } ");
                }
            }
            else
            {
                if (UID != -1)
                {
                    sb.Append("\nUID A: { ");
                    sb.Append(UID.ToString());
                    sb.Append(" } ");
                }
                if (UIDB != -1)
                {
                    sb.Append("\nUID B: { ");
                    sb.Append(UIDB.ToString());
                    sb.Append(" } ");
                }
            }

            sb.Append(Environment.NewLine);

            return sb.ToString();
        }

        /// <summary>
        /// True when either B value differs from -1; a GroupB of -1 with UIDB set still counts as
        /// ranged.
        /// </summary>
        private bool isGroupRanged()
        {
            return  (GroupB != -1 || UIDB != -1);
        }

        #endregion
    }
}
