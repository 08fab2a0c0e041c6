using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Columns;
using ElvoTor.Utils.Base;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.UIModel.Columns
{
    /// <summary>
    /// One column of a grid section: the field it shows, the binding path, width, header text,
    /// converter and cell editor, and what the user may do with it. Checking or unchecking it
    /// outside loading is announced with ColumnsCheckedChangedMessage.
    /// </summary>
    public class ColumnsInformation : PropertyChangedNotifier
    {
        private int width;
        private bool isChecked;

        public ColumnsInformation(Columns field, string bindingPath, int width, string name, Type valueConverterType, Type cellEditorHandlerType,
            bool isReorderable, bool isSortable, bool isFilterable, bool available)
        {
            Field = field;
            BindingPath = bindingPath;
            this.width = width;
            Name = name;
            ValueConverterType = valueConverterType;
            CellEditorHandlerType = cellEditorHandlerType;
            IsReorderable = isReorderable;
            IsSortable = isSortable;
            IsFilterable = isFilterable;
            Available = available;
            FieldType = string.IsNullOrEmpty(bindingPath) ? ColumnsDataModelType.Unknown : ColumnsDataModelType.Binding;
        }

        public Columns Field { get; }
        public string BindingPath { get; }
        public string Name { get; }
        public Type ValueConverterType { get; }
        public Type CellEditorHandlerType { get; }
        public ColumnsDataModelType FieldType { get; }
        public bool IsReorderable { get; }
        public bool IsSortable { get; }
        public bool IsFilterable { get; }
        public bool IsSearcheable => IsFilterable;
        public bool Available { get; }
        public bool IsResizable => true;
        public bool IsReadOnly => true;

        /// <summary>
        /// While true, changes are stored without being announced.
        /// </summary>
        public bool IsLoading { get; set; }

        /// <summary>
        /// Width the grid measured for the column; 0 until measured.
        /// </summary>
        public double AutoWidth { get; set; }

        public int Width
        {
            get { return width; }
            set { width = value; Changed(); }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                Changed();
                if (!IsLoading)
                {
                    ServiceLocator.Current.GetService<IMessageManager>().Send(new ColumnsCheckedChangedMessage(this));
                }
            }
        }

        public ColumnsInformation CloneEntity()
        {
            return new ColumnsInformation(Field, BindingPath, Width, Name, ValueConverterType, CellEditorHandlerType, IsReorderable, IsSortable, IsFilterable, Available)
            {
                IsLoading = IsLoading,
                AutoWidth = AutoWidth,
                isChecked = IsChecked
            };
        }
    }
}
