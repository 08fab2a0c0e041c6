/*
 * Holds optional maximum list sizes as XML elements, each written only when it has a value of zero
 * or more.
 */
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
    [XmlType("listSizes")]
    public class XMLListSizes
    {
        public XMLListSizes()
        {
            // -1 means unset for every size: each Specified property tests for zero or above, so a
            // limit of 0 is written as <loalMaxSize>0</loalMaxSize> while -1 leaves it out. When
            // reading, XmlSerializer runs this constructor first, so sizes absent from the file
            // stay at -1.
            this.LOALMaxSize = -1;
            this.LOTMaxSize = -1;
            this.ScheduleMaxSize = -1;
            this.LOAKMaxSize = -1;
            this.LOUKMaxSize = -1;
            this.NATMaxSize = -1;
            this.FATMaxSize = -1;
            this.SysLogMaxSize = -1;
        }
        [XmlElement("loalMaxSize")]
        public int LOALMaxSize { get; set; }

        [XmlElement("lotMaxSize")]
        public int LOTMaxSize { get; set; }

        [XmlElement("scheduleMaxSize")]
        public int ScheduleMaxSize { get; set; }

        [XmlElement("loakMaxSize")]
        public int LOAKMaxSize { get; set; }

        [XmlElement("loukMaxSize")]
        public int LOUKMaxSize { get; set; }

        [XmlElement("natMaxSize")]
        public int NATMaxSize { get; set; }

        [XmlElement("fatMaxSize")]
        public int FATMaxSize { get; set; }

        [XmlElement("sysLogMaxSize")]
        public int SysLogMaxSize { get; set; }

        public bool LOALMaxSizeSpecified { get { return this.LOALMaxSize >= 0; } }
        public bool LOTMaxSizeSpecified { get { return this.LOTMaxSize >= 0; } }
        public bool ScheduleMaxSizeSpecified { get { return this.ScheduleMaxSize >= 0; } }
        public bool LOAKMaxSizeSpecified { get { return this.LOAKMaxSize >= 0; } }
        public bool LOUKMaxSizeSpecified { get { return this.LOUKMaxSize >= 0; } }
        public bool NATMaxSizeSpecified { get { return this.NATMaxSize >= 0; } }
        public bool FATMaxSizeSpecified { get { return this.FATMaxSize >= 0; } }
        public bool SysLogMaxSizeSpecified { get { return this.SysLogMaxSize >= 0; } }
    }

}
