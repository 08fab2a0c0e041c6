/*
 * Wraps a ColumnsSection together with a map from reflected properties to collections of strings,
 * so both travel as one ParameterBase object. The map is keyed by PropertyInfo, and each value is
 * an ObservableCollection that observers can subscribe to for changes. Both setters are internal,
 * so only this assembly can replace them after construction.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Columns;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ElvoTor.Parameters.Columns
{
    public class ColumnsSectionParameter : ParameterBase
    {
        public ColumnsSectionParameter(ColumnsSection section, Dictionary<PropertyInfo, ObservableCollection<string>> fieldsAfected)
        {
            Section = section;
            FieldsAfected = fieldsAfected;
        }

        #region Properties

        public ColumnsSection Section { get; internal set; }

        public Dictionary<PropertyInfo, ObservableCollection<string>> FieldsAfected { get; internal set; }

        #endregion
    }
}
