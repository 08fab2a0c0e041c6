/*
 * Pairs a section data class's Type with its SGUFIVersion; both are fixed at construction and can
 * only be read from outside.
 */
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    public class SGUFISectionDataClassInstanceInformation
    {
        public SGUFISectionDataClassInstanceInformation(Type sectionDataClass, DataModel.SGUFIVersion sectionDataClassVersion)
        {
            this.SectionDataClass = sectionDataClass;
            this.SectionDataClassVersion = sectionDataClassVersion;
        }

        public Type SectionDataClass { get; private set; }
        public DataModel.SGUFIVersion SectionDataClassVersion { get; private set; }
    }
}
