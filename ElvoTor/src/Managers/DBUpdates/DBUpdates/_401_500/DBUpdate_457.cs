/*
 * The code converts stored template, hand-out and hand-in texts into RTF. It first loads each
 * table completely into memory through its field indexer, closing every row set before the next
 * query starts. It then walks each collection. Any text that is non-empty and does not already
 * contain the RTF header is wrapped in a one-section, one-paragraph Telerik document, exported
 * with RtfFormatProvider, and written back to its row by ID. Because exported RTF carries that
 * header, rows converted once are skipped when the update runs again.
 */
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
    [DBUpdateInformation(457, "Convert HandOut and HandIn Text Templates to RTF")]
    public class DBUpdate_457 : DBUpdateBase
    {
        public DBUpdate_457()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            ObservableCollection<HandOutInTextTemplate> templates = new ObservableCollection<HandOutInTextTemplate>();
            var templatesQuery = connection.CreateQuery(SQLUpdate457.res.SelectTemplates);
            HandOutInTextTemplateFieldIndexer templateIndexer = new HandOutInTextTemplateFieldIndexer();
            var templateRows = templatesQuery.ExecuteQuery(templateIndexer);

            // The count is captured once and reused by the update loop further down, which indexes
            // the templates collection by the same i, so the collection must hold exactly
            // templateCount items.
            int templateCount = templateRows.CountRows();
            for (int i = 0; i < templateCount; i++)
            {
                // Read maps the current row to a template object, and NextRow then advances.
                // Without that call, every iteration would read the same first row.
                HandOutInTextTemplate template = templateIndexer.Read(templateRows);
                templates.Add(template);

                templateRows.NextRow();
            }

            templateRows.Close();

            ObservableCollection<HandOut> handouts = new ObservableCollection<HandOut>();
            var handOutsQuery = connection.CreateQuery(SQLUpdate457.res.SelectHandOuts);
            HandOutFieldIndexer handOutIndexer = new HandOutFieldIndexer();
            var handOutRows = handOutsQuery.ExecuteQuery(handOutIndexer);
            // The same load pattern is used here: handOutCount is reused later to index handouts,
            // so each row read must be added exactly once.
            int handOutCount = handOutRows.CountRows();
            for (int i = 0; i < handOutCount; i++)
            {
                HandOut handout = handOutIndexer.Read(handOutRows);
                handouts.Add(handout);

                handOutRows.NextRow();
            }

            handOutRows.Close();

            ObservableCollection<HandIn> handins = new ObservableCollection<HandIn>();
            var handInsQuery = connection.CreateQuery(SQLUpdate457.res.SelectHandIns);
            HandInFieldIndexer handInIndexer = new HandInFieldIndexer();
            var handInRows = handInsQuery.ExecuteQuery(handInIndexer);
            int handInCount = handInRows.CountRows();
            for (int i = 0; i < handInCount; i++)
            {
                HandIn handin = handInIndexer.Read(handInRows);
                handins.Add(handin);

                handInRows.NextRow();
            }

            // All three row sets are fully read and closed before the first update, so the update
            // queries never run while a reader is still open.
            handInRows.Close();

            for (int i = 0; i < templateCount; i++)
            {
                // Unlike the hand-out and hand-in loops, this one has no whitespace test, so a
                // text made only of spaces is still converted and stored.
                if (!string.IsNullOrEmpty(templates[i].TemplateText))
                {
                    // The literal is {\rtf1, the header an RTF document starts with. Finding it
                    // anywhere in the text marks that text as already converted.
                    if (!templates[i].TemplateText.Contains("{\\rtf1"))
                    {
                        // The whole plain text becomes a single span inside one paragraph of one
                        // section, the smallest structure the RTF exporter needs to produce a
                        // document string.
                        var sect = new Section();
                        var paragraph = new Paragraph();
                        paragraph.Inlines.Add(new Span(templates[i].TemplateText));
                        sect.Blocks.Add(paragraph);
                        var document = new RadDocument();
                        document.Sections.Add(sect);
                        var provider = new RtfFormatProvider();
                        string sRTF = provider.Export(document);

                        // The exported RTF string replaces the template text in the row whose ID
                        // matches the template read above.
                        var updateQuery = connection.CreateQuery(SQLUpdate457.res.UpdateTemplate)
                            .AddParameter(CodeIdentifiers.FIELD_TEMPLATETEXT,Managers.Database.Types.DatabaseParameterFieldType.String,  sRTF)
                            .AddParameter(CodeIdentifiers.FIELD_ID, Managers.Database.Types.DatabaseParameterFieldType.Integer, templates[i].ID);
                        var rowsAffected = updateQuery.Execute();
                    }
                }                
            }

            for (int i = 0; i < handOutCount; i++)
            {
                if (!string.IsNullOrEmpty(handouts[i].HandOutText))
                {
                    if (!handouts[i].HandOutText.Contains("{\\rtf1"))
                    {
                        var sect = new Section();
                        var paragraph = new Paragraph();
                        // A text made only of whitespace, such as three spaces, passes the
                        // null-or-empty test but is skipped here and stays as stored.
                        if (handouts[i].HandOutText.Trim() != "")
                        {
                            paragraph.Inlines.Add(new Span(handouts[i].HandOutText));
                            sect.Blocks.Add(paragraph);
                            var document = new RadDocument();
                            document.Sections.Add(sect);
                            var provider = new RtfFormatProvider();
                            string sRTF = provider.Export(document);

                            // The RTF string is written into the hand-out row with the matching
                            // ID, using the same parameter pattern as the template update.
                            var updateQuery = connection.CreateQuery(SQLUpdate457.res.UpdateHandOut)
                                .AddParameter(CodeIdentifiers.FIELD_HANDOUTTEXT, Managers.Database.Types.DatabaseParameterFieldType.String, sRTF)
                                .AddParameter(CodeIdentifiers.FIELD_ID, Managers.Database.Types.DatabaseParameterFieldType.Integer, handouts[i].ID);
                            var rowsAffected = updateQuery.Execute();
                        }
                    }
                }
            }

            for (int i = 0; i < handInCount; i++)
            {
                if (!string.IsNullOrEmpty(handins[i].HandInText))
                {
                    if (!handins[i].HandInText.Contains("{\\rtf1"))
                    {
                        var sect = new Section();
                        var paragraph = new Paragraph();
                        // As with hand-outs, whitespace-only hand-in text passes the earlier check
                        // but is left unconverted.
                        if (handins[i].HandInText.Trim() != "")
                        {
                            paragraph.Inlines.Add(new Span(handins[i].HandInText));
                            sect.Blocks.Add(paragraph);
                            var document = new RadDocument();
                            document.Sections.Add(sect);
                            var provider = new RtfFormatProvider();
                            string sRTF = provider.Export(document);

                            // The converted RTF overwrites the hand-in text in the row selected by
                            // ID.
                            var updateQuery = connection.CreateQuery(SQLUpdate457.res.UpdateHandIn)
                                .AddParameter(CodeIdentifiers.FIELD_HANDINTEXT, Managers.Database.Types.DatabaseParameterFieldType.String, sRTF)
                                .AddParameter(CodeIdentifiers.FIELD_ID, Managers.Database.Types.DatabaseParameterFieldType.Integer, handins[i].ID);
                            var rowsAffected = updateQuery.Execute();
                        }
                    }
                }
            }
        }
    }
}
