/*
 * Attribute for classes that ties a class to one SGUFISectionType and to a section version given
 * as major and minor numbers.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SGUFISectionDataClass : System.Attribute
    {
        /// <summary>
        /// Both numbers are combined into one SGUFIVersion when the attribute is constructed.
        /// </summary>
        public SGUFISectionDataClass(SGUFISectionType sectionType, int sectionMajorVersion, int sectionMinorVersion)
        {
            this.SectionType = sectionType;
            this.SectionVersion = new SGUFIVersion(sectionMajorVersion, sectionMinorVersion);
        }

        public SGUFISectionType SectionType { get; private set; }
        public SGUFIVersion SectionVersion { get; private set; }
    }
}
