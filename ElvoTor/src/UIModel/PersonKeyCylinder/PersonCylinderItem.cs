using ElvoTor.Types.Cylinders;

namespace ElvoTor.UIModel.PersonKeyCylinder
{
    /// <summary>
    /// A cylinder side that a person's keys open, as listed in the person's reports.
    /// </summary>
    public class PersonCylinderItem
    {
        public int IDCylinder { get; set; }
        public string CylinderName { get; set; }
        public string CylinderSecondName { get; set; }
        public string CylinderMarking { get; set; }
        public string CylinderAltMarking { get; set; }
        public CylinderSide CylinderSide { get; set; }
        public CylinderStatus CylinderStatus { get; set; }
        public CylinderType CylinderType { get; set; }
    }
}
