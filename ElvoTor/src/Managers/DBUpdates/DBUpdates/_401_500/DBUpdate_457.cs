using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.DBUpdates.Utils;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.FormatProviders.Rtf;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    /// <summary>
    /// Rewrites plain hand-out, hand-in and template texts as RTF. Texts already containing an RTF
    /// header are left as they are, so rerunning this does not double-wrap them.
    /// </summary>
    [DBUpdateInformation(457, "Convert HandOut and HandIn Text Templates to RTF")]
    public class DBUpdate_457 : DBUpdateBase
    {
        public DBUpdate_457()
            : base()
        {

        }

        /// <summary>
        /// Reads all three tables fully and closes each reader before any update runs, so no reader
        /// is open while writing.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            ObservableCollection<HandOutInTextTemplate> templates = new ObservableCollection<HandOutInTextTemplate>();
            var res = connection.CreateQuery(SQLUpdate457.res.SelectTemplates);
            HandOutInTextTemplateFieldIndexer indexer = new HandOutInTextTemplateFieldIndexer();
            var rows = res.ExecuteQuery(indexer);

            int count = rows.CountRows();
            for (int i = 0; i < count; i++)
            {
                HandOutInTextTemplate template = indexer.Read(rows);
                templates.Add(template);

                rows.NextRow();
            }

            rows.Close();

            ObservableCollection<HandOut> handouts = new ObservableCollection<HandOut>();
            var res2 = connection.CreateQuery(SQLUpdate457.res.SelectHandOuts);
            HandOutFieldIndexer indexer2 = new HandOutFieldIndexer();
            var rows2 = res2.ExecuteQuery(indexer2);
            int count2 = rows2.CountRows();
            for (int i = 0; i < count2; i++)
            {
                HandOut handout = indexer2.Read(rows2);
                handouts.Add(handout);

                rows2.NextRow();
            }

            rows2.Close();

            ObservableCollection<HandIn> handins = new ObservableCollection<HandIn>();
            var res3 = connection.CreateQuery(SQLUpdate457.res.SelectHandIns);
            HandInFieldIndexer indexer3 = new HandInFieldIndexer();
            var rows3 = res3.ExecuteQuery(indexer3);
            int count3 = rows3.CountRows();
            for (int i = 0; i < count3; i++)
            {
                HandIn handins2 = indexer3.Read(rows3);
                handins.Add(handins2);

                rows3.NextRow();
            }

            rows3.Close();

            // The loop bound is the row count read earlier, which matches the size of the
            // templates list.
            for (int i = 0; i < count; i++)
            {
                if (!string.IsNullOrEmpty(templates[i].TemplateText))
                {
                    // Treats any text containing the RTF header marker as already converted. Plain
                    // text that merely contains that marker would be skipped too.
                    if (!templates[i].TemplateText.Contains("{\\rtf1"))
                    {
                        // Each plain text becomes a single paragraph containing one span, then the
                        // document is exported through the Telerik RTF provider.
                        var sect = new Section();
                        var paragraph = new Paragraph();
                        paragraph.Inlines.Add(new Span(templates[i].TemplateText));
                        sect.Blocks.Add(paragraph);
                        var document = new RadDocument();
                        document.Sections.Add(sect);
                        var provider = new RtfFormatProvider();
                        string sRTF = provider.Export(document);

                        var res5 = connection.CreateQuery(SQLUpdate457.res.UpdateTemplate)
                            .AddParameter(CodeIdentifiers.FIELD_TEMPLATETEXT,Managers.Database.Types.DatabaseParameterFieldType.String,  sRTF)
                            .AddParameter(CodeIdentifiers.FIELD_ID, Managers.Database.Types.DatabaseParameterFieldType.Integer, templates[i].ID);
                        var iRes3 = res5.Execute();
                    }
                }                
            }

            for (int i = 0; i < count2; i++)
            {
                // Null or empty texts are skipped. Only non-empty, non-RTF texts are rewritten.
                if (!string.IsNullOrEmpty(handouts[i].HandOutText))
                {
                    if (!handouts[i].HandOutText.Contains("{\\rtf1"))
                    {
                        var sect = new Section();
                        var paragraph = new Paragraph();
                        // Whitespace-only hand-out texts are left unchanged, unlike templates,
                        // which have no such check.
                        if (handouts[i].HandOutText.Trim() != "")
                        {
                            paragraph.Inlines.Add(new Span(handouts[i].HandOutText));
                            sect.Blocks.Add(paragraph);
                            var document = new RadDocument();
                            document.Sections.Add(sect);
                            var provider = new RtfFormatProvider();
                            string sRTF = provider.Export(document);

                            var res5 = connection.CreateQuery(SQLUpdate457.res.UpdateHandOut)
                                .AddParameter(CodeIdentifiers.FIELD_HANDOUTTEXT, Managers.Database.Types.DatabaseParameterFieldType.String, sRTF)
                                .AddParameter(CodeIdentifiers.FIELD_ID, Managers.Database.Types.DatabaseParameterFieldType.Integer, handouts[i].ID);
                            var iRes3 = res5.Execute();
                        }
                    }
                }
            }

            for (int i = 0; i < count3; i++)
            {
                if (!string.IsNullOrEmpty(handins[i].HandInText))
                {
                    if (!handins[i].HandInText.Contains("{\\rtf1"))
                    {
                        var sect = new Section();
                        var paragraph = new Paragraph();
                        // Whitespace-only hand-in texts are left unchanged as well.
                        if (handins[i].HandInText.Trim() != "")
                        {
                            paragraph.Inlines.Add(new Span(handins[i].HandInText));
                            sect.Blocks.Add(paragraph);
                            var document = new RadDocument();
                            document.Sections.Add(sect);
                            var provider = new RtfFormatProvider();
                            string sRTF = provider.Export(document);

                            var res5 = connection.CreateQuery(SQLUpdate457.res.UpdateHandIn)
                                .AddParameter(CodeIdentifiers.FIELD_HANDINTEXT, Managers.Database.Types.DatabaseParameterFieldType.String, sRTF)
                                .AddParameter(CodeIdentifiers.FIELD_ID, Managers.Database.Types.DatabaseParameterFieldType.Integer, handins[i].ID);
                            var iRes3 = res5.Execute();
                        }
                    }
                }
            }
        }
    }
}
