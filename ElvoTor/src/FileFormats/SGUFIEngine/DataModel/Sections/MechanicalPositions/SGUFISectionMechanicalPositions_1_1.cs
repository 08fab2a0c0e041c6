/*
 * Extends the 1.0 mechanical-positions record with three planned-quantity integers. Read lets the
 * 1.0 class read its whole block first, then checks version 1.1 and appends QtyCopiesPlanned,
 * QtyGroupsPlanned and QtyElecPlanned.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System.Runtime.Versioning;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions
{
    [SGUFISectionDataClass(SGUFISectionType.MechanicalPositions, 1, 1)]
    public class SGUFISectionMechanicalPositions_1_1 : SGUFISectionMechanicalPositions_1_0
    {
        public SGUFISectionMechanicalPositions_1_1()
        {

        }

        private int f_qtyCopiesPlanned;
        public int QtyCopiesPlanned { get { return f_qtyCopiesPlanned; } set { f_qtyCopiesPlanned = value; } }

        private int f_qtyGroupsPlanned;
        public int QtyGroupsPlanned { get { return f_qtyGroupsPlanned; } set { f_qtyGroupsPlanned = value; } }

        private int f_qtyElecPlanned;
        public int QtyElecPlanned { get { return f_qtyElecPlanned; } set { f_qtyElecPlanned = value; } }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // This check runs even when the 1.0 check inside base.Read returned early; if it
            // fails, the three quantities stay 0.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
            {
                return;
            }

            // These reads continue directly after DeletedStatus and must keep this order, since
            // the 1.2 subclass reads on from here.
            QtyCopiesPlanned = reader.ReadInteger();
            QtyGroupsPlanned = reader.ReadInteger();
            QtyElecPlanned = reader.ReadInteger();
        }
    }
}
