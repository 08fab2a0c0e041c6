/*
 * Reads hand-out/in text templates from a row set into HandOutInTextTemplate objects.
 * GenerateFieldIndexes caches the column ordinals by name, and Read then uses them to fill the
 * four properties.
 */
using System;
using System.Text;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class HandOutInTextTemplateFieldIndexer : Interfaces.IDatabaseFieldIndexer
    {
        public int ID = -1;
        public int Name = -1;
        public int TemplateText = -1;
        public int TemplateType = -1;

        public HandOutInTextTemplateFieldIndexer()
        {
        }

        #region IDatabaseFieldIndexer implementation

        public bool IsInitialized
        {
            get
            {
                // Readiness is keyed on ID, since no IDSystem column is mapped here.
                return ID != -1;
            }
        }

        public void GenerateFieldIndexes(Interfaces.IDatabaseRows rows)
        {
            ID = rows.GetFieldIndex("ID");
            Name = rows.GetFieldIndex("Name");
            TemplateText = rows.GetFieldIndex("TemplateText");
            // The TemplateType ordinal comes from the column named Type, not from one named
            // TemplateType.
            TemplateType = rows.GetFieldIndex("Type");
        }

        public ElvoTor.DataModel.HandOutInTextTemplate Read(Interfaces.IDatabaseRows rows)
        {
            return
                new ElvoTor.DataModel.HandOutInTextTemplate
                {
                    ID = rows.GetInteger(ID),
                    Name = rows.GetString(Name),
                    TemplateText = rows.GetString(TemplateText),
                    TemplateType = (ElvoTor.Types.Configuration.HandOutInTextTemplateType)rows.GetByte(TemplateType)
                };
        }
        #endregion
    }
}
