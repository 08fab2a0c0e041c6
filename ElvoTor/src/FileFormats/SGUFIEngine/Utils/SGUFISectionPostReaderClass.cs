/*
 * Attribute, allowed only on classes, that tags a class with one SGUFISectionType fixed at
 * construction.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;


namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SGUFISectionPostReaderClass : System.Attribute
    {
        public SGUFISectionPostReaderClass(SGUFISectionType sectionType)
        {
            this.SectionType = sectionType;

        }

        public SGUFISectionType SectionType { get; private set; }

    }
}
