/*
 * A MessageBase message that carries a ColumnsSection and a collection of ColumnsInformation to
 * its receivers. Both are set once through the constructor, and their setters are internal, so
 * only code in the same assembly can replace them after the message is created.
 */
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.UIModel.Columns;
using System.Collections.ObjectModel;

namespace ElvoTor.Utils.Search
{
    public class SelectedFilterChangedMessage : MessageBase
    {
        private ObservableCollection<ColumnsInformation> fields;
        private ColumnsSection section;
        
        public SelectedFilterChangedMessage(ColumnsSection section, ObservableCollection<ColumnsInformation> fields)
        {
            this.Fields = fields;
            this.Section = section;         
        }

        public ObservableCollection<ColumnsInformation> Fields
        {
            get
            {
                return this.fields;
            }

            internal set
            {
                this.fields = value;
            }
        }

        public ColumnsSection Section
        {
            get
            {
                return this.section;
            }

            internal set
            {
                this.section = value;
            }
        }
    }
}
