using System;
using ElvoTor.Utils.Base;

namespace ElvoTor.UIModel.Columns
{
    /// <summary>
    /// One column of a grid section: the field it shows, its binding, header, width, converter,
    /// cell editor and flags. IsLoading is set while the width is restored from the stored layout.
    /// </summary>
    public class ColumnsInformation : PropertyChangedNotifier
    {
        private int _Width;
        private bool _IsChecked;

        public ColumnsInformation(Columns field, string bindingPath, int width, string name, Type valueConverterType, Type cellEditorHandlerType, bool columnHeaderIsHidden, bool isSortable, bool isFilterable, bool available)
        {
            Field = field;
            BindingPath = bindingPath;
            FieldType = ColumnsDataModelType.Binding;
            _Width = width;
            Name = name;
            ValueConverterType = valueConverterType;
            CellEditorHandlerType = cellEditorHandlerType;
            ColumnHeaderIsHidden = columnHeaderIsHidden;
            IsSortable = isSortable;
            IsFilterable = isFilterable;
            Available = available;
            IsReadOnly = cellEditorHandlerType == null;
            IsReorderable = true;
            IsResizable = true;
        }

        public ColumnsInformation(Columns field, string bindingPath, int width, string header, Type valueConverter = null, bool visible = true, bool hideable = true, bool sortable = true, bool IsVisible = true, bool selectable = true, bool visibilitySelectable = true)
            : this(field, bindingPath, width, header, valueConverter, null, false, sortable, false, visible && IsVisible)
        {
        }

        /// <summary>
        /// The generators that name the bound field as a column give its name as the binding path.
        /// </summary>
        public ColumnsInformation(Columns field, Columns bindingField, int width, string header, Type valueConverter = null, bool visible = true, bool selectable = true, bool visibilitySelectable = true)
            : this(field, bindingField.ToString(), width, header, valueConverter, visible)
        {
        }

        public Columns Field { get; private set; }
        public string BindingPath { get; private set; }
        public ColumnsDataModelType FieldType { get; private set; }
        public string Name { get; private set; }
        public Type ValueConverterType { get; private set; }
        public Type CellEditorHandlerType { get; private set; }
        public bool ColumnHeaderIsHidden { get; private set; }
        public bool IsSortable { get; private set; }
        public bool IsFilterable { get; private set; }
        public bool IsSearcheable => IsFilterable;
        public bool Available { get; private set; }
        public bool IsReadOnly { get; private set; }
        public bool IsReorderable { get; private set; }
        public bool IsResizable { get; private set; }
        public double AutoWidth { get; set; }
        public bool IsLoading { get; set; }

        public int Width
        {
            get => _Width;
            set
            {
                _Width = value;
                Changed(nameof(Width));
            }
        }

        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                _IsChecked = value;
                Changed(nameof(IsChecked));
            }
        }

        /// <summary>
        /// Two entries describe the same column when they have the same field, so the user's
        /// chosen columns are found among the generator's.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ColumnsInformation other && other.Field == Field;
        }

        public override int GetHashCode()
        {
            return Field.GetHashCode();
        }

        public ColumnsInformation CloneEntity()
        {
            return new ColumnsInformation(Field, BindingPath, _Width, Name, ValueConverterType, CellEditorHandlerType, ColumnHeaderIsHidden, IsSortable, IsFilterable, Available)
            {
                AutoWidth = AutoWidth,
                IsChecked = IsChecked
            };
        }
    }
}
