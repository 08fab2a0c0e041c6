// Stand-in for the Telerik document model: only the members this project calls, written from its
// callers. The model sits on WPF's flow document so that a rich text box can show and edit it.
using System.Collections.ObjectModel;
using System.Windows;

namespace Telerik.Windows.Documents.Model
{
    public class RadDocument : System.Windows.Documents.FlowDocument
    {
        public RadDocument()
        {
            Sections = new SectionCollection(this);
        }

        public SectionCollection Sections { get; }
    }

    /// <summary>
    /// Sections added here become blocks of the underlying flow document.
    /// </summary>
    public class SectionCollection : Collection<Section>
    {
        private readonly RadDocument document;

        internal SectionCollection(RadDocument document) { this.document = document; }

        protected override void InsertItem(int index, Section item)
        {
            base.InsertItem(index, item);
            document.Blocks.Add(item);
        }
    }

    public class Section : System.Windows.Documents.Section
    {
    }

    public class Paragraph : System.Windows.Documents.Paragraph
    {
    }

    public class Span : System.Windows.Documents.Span
    {
        public Span() { }

        public Span(string text) : base(new System.Windows.Documents.Run(text)) { }
    }
}
